/*
 * Shows the player's list of blocked users. Show raises a busy indicator and sends an asynchronous
 * request. The callbackBlockedUsers handler hides the indicator, rebuilds the inherited rows list
 * from the response and reloads the scroller. Back navigation returns to Box_MoreProfile.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using AldaRex;

public class Box_BlockedPlayers : HUDBox
{

    private static Box_BlockedPlayers s_Instance = null;
    /// <summary>
    /// Finds the scene instance on first access and caches it. If none exists it logs a line and
    /// returns null, so any caller that dereferences it needs this box in the scene.
    /// </summary>
    public static Box_BlockedPlayers instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_BlockedPlayers)) as Box_BlockedPlayers;
                if (s_Instance == null)
                {
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
                }
            }
            return s_Instance;
        }
    }
    /// <summary>
    /// Drops the cached reference on quit, so a later lookup searches the scene again.
    /// </summary>
    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    public Transform spawnPointUsers;

    private ArrayList userList = new ArrayList();
    protected override void Started()
    {

    }

    public override void Show()
    {
        base.Show();

        BusyIndicatorBox.instance.ShowWithoutBackground();

        // The request runs asynchronously. Its reply reaches callbackBlockedUsers, which is also
        // where the busy indicator is hidden.
        PR_User.GetBlockedUsers(0, 30, callbackBlockedUsers);
    }

	protected override void onBack()
	{
        base.onBack();
        Box_MoreProfile.instance.Show();
	}

    /// <summary>
    /// Always returns 0. On a transport error or a non-OK code, the rows keep their previous
    /// contents and the user sees nothing.
    /// </summary>
    int callbackBlockedUsers(WWW www)
    {

        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {

            int code = -1;

            JArray JData = PR_Resource.LoadJDataArray(www.text, out code);

            if (code == PR_Resource.HTTP_OK)
            {

                // The rows are replaced rather than appended, so calling Show again does not
                // duplicate entries.
                rows.Clear();

                foreach (var item in JData)
                {

                    PR_User newUser = new PR_User(item as JObject);

                    // Skips any entry whose my_id matches the signed-in user's, so the player
                    // never appears in their own blocked list.
                    if (newUser.my_id == PR_User.User.my_id)
                    {
                        continue;
                    }

                    rows.Add(newUser);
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
