/*
 * Fills a dashboard list with the player's Facebook friends. onRefresh, gated by the inherited
 * bCanInitialise, shows the busy indicator and calls the Graph API "/me/friends" with a GET
 * request. friendsCallback hides the indicator, parses RawResult, and replaces the inherited _data
 * list with one PR_FacebookFriend per entry in "data", then reloads the scroller.
 */
using Newtonsoft.Json.Linq;
using Facebook.Unity;

using AldaRex;

public class Box_FacebookFriends : DashboardBox
{
    private static Box_FacebookFriends s_Instance = null;
    
    
    public static Box_FacebookFriends instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_FacebookFriends)) as Box_FacebookFriends;
                
                if (s_Instance == null)
                    UnityEngine.Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }
            return s_Instance;
        }
    }
    
    void OnApplicationQuit ()
    {
        s_Instance = null;
    }

    protected override void onRefresh ()
    {
        if (!bCanInitialise)
            return;
        
        //show busy indicator
        BusyIndicatorBox.instance.ShowWithoutBackground();
        
        //ask for friends data
        FB.API("/me/friends",
               Facebook.Unity.HttpMethod.GET,
               friendsCallback,
               null);
    }
    
    /// <summary>
    /// callback of the friends data
    /// </summary>
    /// <param name="result">Result.</param>
    private void friendsCallback (IGraphResult result)
    {
        //hide busy indicator
        BusyIndicatorBox.instance.Hide();
        
        // When the result has an error, it is only logged; _data and the scroller keep their
        // earlier contents and the player sees no message.
        if (string.IsNullOrEmpty(result.Error))
        {
            JObject jObj = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(result.RawResult);
            
            //get the data part
            // Graph API list responses place their entries under "data".
            JArray friends = jObj.ParseArray ("data", 0);
            
            // _data is cleared just before the new entries are added, so refreshing replaces the
            // list rather than adding to it.
            _data.Clear();
            
            //parse each data from array
            foreach (JObject j in friends)
            {
                PR_FacebookFriend fb_friend = new PR_FacebookFriend(j);

                _data.Add (fb_friend);
            }

            scroller.ReloadData(0);
        }
        else
        {
            UnityEngine.Debug.Log(result.Error);
        }
    }
}
