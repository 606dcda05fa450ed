/*
 * Shows the members of the player's clan. Show opens the box, shows the busy indicator and calls
 * PR_Clan.GetClanMembers. callbackRequests hides the indicator and, on an HTTP_OK reply, rebuilds
 * the inherited rows list with one PR_Player per JSON object before reloading the scroller. An
 * empty array raises a warning box and leaves the list empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

using AldaRex;

public class Box_Members : HUDBox
{
    private static Box_Members s_Instance = null;
    
    
    public static Box_Members instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_Members)) as Box_Members;
                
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
        
        //check all the facebook friends
        List<string>    allFriends = PR_User.FriendIDs.toList<string>();
        
        //show busy indicator
        BusyIndicatorBox.instance.ShowWithoutBackground();
        
        PR_Clan.GetClanMembers(callbackRequests);
    }
    //this is a callback of the clan members request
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
                // rows is cleared only on an HTTP_OK reply, so after an error the earlier member
                // list is still shown.
                rows.Clear();
                
                //parse each data from array
                foreach (JObject j in retVal)
                {
                    PR_Player member = new PR_Player(j);


                    rows.Add(member);
                }
                
                //nothing returned
                if (retVal.Count <= 0)
                {
                    UI_MessageBox.instance.Show(gameObject, "Warning!", "No clans exist yet!", 
                        MessageBoxType.OK, -1, false);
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
            // The connection error passes -1, so closing the box triggers no retry.
            UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", 
                MessageBoxType.OK, -1, true);
        }
        
        return 0;
    }
}
