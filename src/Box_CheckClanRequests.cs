/*
 * Checks the server for pending clan join requests about one second after the box starts, and
 * opens itself only if at least one is waiting. Started schedules CheckRequest, which calls
 * PR_Clan.GetClanRequests. callbackRequests then turns the reply into PR_ClanRequest rows and
 * reloads the scroller.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using DalroMex.UI;

using AldaRex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Box_CheckClanRequests : HUDBox 
{
    /// <summary>
    /// Cached singleton, filled lazily by the instance getter through a scene search and cleared on
    /// quit.
    /// </summary>
    private static Box_CheckClanRequests s_Instance = null;

    public static Box_CheckClanRequests instance
    {
        get
        {
            if(s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_CheckClanRequests)) as Box_CheckClanRequests;

                if (s_Instance == null)
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }

            return s_Instance;
        }
    }

    private bool bInitialised = false;

    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    protected override void Started() 
	{
        // Unity's Invoke finds the method by its string name, so renaming CheckRequest would
        // quietly stop the delayed request.
        Invoke("CheckRequest", 1);
	}

    private void CheckRequest()
    {
        PR_Clan.GetClanRequests(callbackRequests);
    }

    public override void Show()
    {
        base.Show();
    }

    private int callbackRequests(WWW www)
    {
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {
            int statusCode = -1;
            JArray jArr = PR_Resource.LoadJDataArray(www.text, out statusCode);

            if (statusCode == PR_Resource.HTTP_OK)
            {
                // An empty array leaves the box hidden and the existing rows untouched; only a
                // non-empty reply shows the box and rebuilds rows in server order.
                if (jArr.Count > 0)
                {
                    Show();
                    
                    rows.Clear();

                    foreach (JObject jRequest in jArr)
                    {
                        PR_ClanRequest newItem = new PR_ClanRequest(jRequest);
                        rows.Add(newItem);
                    }

                    scroller.ReloadData();

                    bInitialised = true;
                }
            }
            else
            {
                if (jArr != null)
                    jArr.Clear();
            }
        }

        return 0;
    }
}
