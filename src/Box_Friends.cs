/*
 * Shows the player's friends list on a dashboard tab. onRefresh is gated by bCanInitialise and
 * requests the list asynchronously. callbackRequests replaces the inherited _data with one PR_User
 * per entry and reloads the scroller.
 */
using Newtonsoft.Json.Linq;
using AldaRex;
using UnityEngine;

public class Box_Friends : DashboardBox
{

    private static Box_Friends s_Instance = null;

    /// <summary>
    /// Returns the cached scene instance, finding it on first use. It is null, after a log line, if
    /// none exists.
    /// </summary>
    public static Box_Friends instance
    {

        get
        {

            if (s_Instance == null)
            {

                s_Instance = FindObjectOfType(typeof(Box_Friends)) as Box_Friends;

                if (s_Instance == null)
                {

                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {

        s_Instance = null;
    }

    protected override void onRefresh()
    {
        if (!bCanInitialise)
        {
			return;
        }
        BusyIndicatorBox.instance.ShowWithoutBackground();

        // The request is asynchronous, and the busy indicator raised above is hidden in
        // callbackRequests.
        PR_Friend.GetFriendsList(true, 0, 100, callbackRequests);
    }

	/// <summary>
	/// Always returns 0. On a failed or non-OK reply, the previous list is kept and no message is
	/// shown.
	/// </summary>
	private int callbackRequests(WWW www)
	{
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {

            int code = -1;

            JArray JData = PR_Resource.LoadJDataArray(www.text, out code);

            if (code == PR_Resource.HTTP_OK)
            {
                
                // Replaces rather than appends, so repeated refreshes do not duplicate friends.
                _data.Clear();


                foreach (var item in JData)
                {

                    PR_User newFriend = new PR_User(item as JObject);
                    _data.Add(newFriend);
                }

                scroller.ReloadData();
            }
            else
            {

            }
        }

		return 0;
    }
}
