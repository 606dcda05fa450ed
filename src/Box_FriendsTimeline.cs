/*
 * Shows a timeline of social posts from the player's friends. onRefresh, when allowed by
 * bCanInitialise, requests posts for the IDs in PR_User.FriendIDs. callbackRequests refills the
 * inherited _data, reloads the scroller, and warns when there are no posts. Failures are reported
 * with message boxes.
 */
using Newtonsoft.Json.Linq;
using AldaRex;
using UnityEngine;

public class Box_FriendsTimeline : DashboardBox
{

    private static Box_FriendsTimeline s_Instance = null;

    /// <summary>
    /// Returns the cached scene instance, finding it on first use. It is null, after a log line, if
    /// none exists.
    /// </summary>
    public static Box_FriendsTimeline instance
    {

        get
        {

            if (s_Instance == null)
            {

                s_Instance = FindObjectOfType(typeof(Box_FriendsTimeline)) as Box_FriendsTimeline;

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
        BusyIndicatorBox.instance.Show();

        // The request uses the current contents of PR_User.FriendIDs, so the friend IDs must be
        // loaded before this refresh to get their posts.
        PR_SocialPost.GetSocialPosts(PR_User.FriendIDs.toList(), string.Empty, "activity", "updated_at", -1, 0, 100, callbackRequests);
    }

	/// <summary>
	/// Always returns 0. The list is replaced only on an OK reply.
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

                    PR_SocialPost newPost = new PR_SocialPost(item as JObject);
                    _data.Add(newPost);
                }

                scroller.ReloadData();
                
                // The scroller has already been reloaded with the empty list, so the warning
                // appears over an empty timeline.
                if(JData.Count <= 0)
                {
                    UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_NoSocialPosts", MessageBoxType.OK_CANCEL, 1, true);
                }
            }
            else
            {

                // On a non-OK code, the raw response text is shown. A transport failure instead
                // shows only the connection-error keys below.
                UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
                
        }

		return 0;
    }

    private void onMessageBoxOKClicked(int returnedCode)
    {
    }
}
