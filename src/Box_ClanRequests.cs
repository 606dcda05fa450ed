/*
 * Shows the list of pending clan requests. Show opens the box, shows the busy indicator and
 * requests the list. callbackRequests hides the indicator, turns each JSON entry into a
 * PR_ClanRequest in the inherited rows list, and reloads the scroller.
 */
using UnityEngine;
using AldaRex;

using Newtonsoft.Json.Linq;

public class Box_ClanRequests : HUDBox
{
    private static Box_ClanRequests s_Instance = null;
    
    
    public static Box_ClanRequests instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_ClanRequests)) as Box_ClanRequests;
                
                if (s_Instance == null)
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }
            return s_Instance;
        }
    }
    
    void OnApplicationQuit ()
    {
        s_Instance = null;
    }
    
    /// <summary>
    /// The body is empty and base.Started is not called, so nothing is wired at startup.
    /// </summary>
    protected override void Started()
    {
    }
    
    //we just need to override the Show method
    public override void Show()
    {
        base.Show();
        
        //show busy indicator
        BusyIndicatorBox.instance.ShowWithoutBackground();
        
        PR_Clan.GetClanRequests(callbackRequests);
    }
    //this is a callback of the clan requests request
    private int callbackRequests (WWW www)
    {
        //hide busy indicator
        BusyIndicatorBox.instance.Hide();
        
        if (string.IsNullOrEmpty(www.error))
        {
            int error_code;
            JArray retVal = PR_Resource.LoadJDataArray(www.text, out error_code);
            if (error_code == PR_Resource.HTTP_OK)
            {
                // rows is cleared only when the reply is HTTP_OK, so after any error the earlier
                // list stays visible.
                rows.Clear();
                
                foreach (JObject j in retVal)
                {
                    PR_ClanRequest request = new PR_ClanRequest(j);
                    
                    rows.Add(request);
                }
                
                scroller.ReloadData(0);
            }
            else
            {
                UI_MessageBox.instance.Show(gameObject, "Error", www.text, 
                    MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            // The connection error passes -1 rather than a retry code, so closing the box starts
            // nothing else.
            UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", 
                MessageBoxType.OK, -1, true);
        }
        
        return 0;
    }
}
