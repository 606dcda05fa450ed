/*
 * Shows incoming friend requests on a dashboard tab. onRefresh does nothing unless the base class
 * allows initialising. Otherwise it raises a busy indicator and fetches the requests.
 * callbackRequests fills the inherited _data list, reloads the scroller and marks the box
 * initialised.
 */
using Newtonsoft.Json.Linq;
using AldaRex;
using UnityEngine;

public class Box_FriendRequests : DashboardBox
{

    private static Box_FriendRequests s_Instance = null;

    /// <summary>
    /// Returns the cached scene instance, finding it on first use. It is null, after a log line, if
    /// none exists.
    /// </summary>
    public static Box_FriendRequests instance
    {

        get
        {

            if (s_Instance == null)
            {

                s_Instance = FindObjectOfType(typeof(Box_FriendRequests)) as Box_FriendRequests;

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

        PR_Friend.GetFriendRequests(callbackRequests);
    }

	/// <summary>
	/// Always returns 0. On an error or a non-OK code, _data is left unchanged, nothing is shown,
	/// and bInitialised stays as it was.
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

                _data.Clear();

                foreach (var item in JData)
                {

                    PR_Friend newFriendRequest = new PR_Friend(item as JObject);
                    _data.Add(newFriendRequest);
                }

                scroller.ReloadData();

                // Set only after a successful load, so a failed fetch leaves the box
                // uninitialised.
                bInitialised = true;
            }
            else
            {

            }
        }

		return 0;
    }
}
