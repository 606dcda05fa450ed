/*
 * Shows the gift_points leaderboard with a global view and a friends view. Both views share
 * callbackLeaderboards. The bLoadingGlobalLeaderboard flag tells it which cached list to fill when
 * a reply arrives. Each list is fetched once and kept, so toggling back to a loaded view redraws
 * from the cache. PopulateItems despawns the current rows and spawns a new row per player.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using AldaRex;
using UnityEngine;
using UnityEngine.UI;

public class Box_LeaderboardsFront : HUDBox
{
    private static Box_LeaderboardsFront s_Instance = null;
    /// <summary>
    /// Returns the cached scene instance, finding it on first use. Unlike the other boxes it logs
    /// nothing when none exists, and simply returns null.
    /// </summary>
    public static Box_LeaderboardsFront instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_LeaderboardsFront)) as Box_LeaderboardsFront;
            }
            return s_Instance;
        }
    }
    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    public Transform parentItems;

    public UI_ToggleButton btnGlobal;
    public UI_ToggleButton btnFriends;
    /// <summary>
    /// Each of these is set only after an OK reply. Until then, selecting that view sends a new
    /// request.
    /// </summary>
    private bool bGlobalLeaderboardsLoaded = false;
    private bool bFriendLeaderboardsLoaded = false;
    /// <summary>
    /// Routes the shared callback's reply. It is set by whichever of Show, onGlobal or onFriends
    /// last sent a request, so a reply is stored under the view requested most recently.
    /// </summary>
    private bool bLoadingGlobalLeaderboard = false;

    protected ArrayList itemsList = new ArrayList();
    protected List<PR_Player> globalPlayersList = new List<PR_Player>();    
    protected List<PR_Player> friendPlayersList = new List<PR_Player>();

    protected override void Started()
    {
        base.Started();
        btnGlobal.AddEventListener(gameObject, "onGlobal", string.Empty);
        btnFriends.AddEventListener(gameObject, "onFriends", string.Empty);
    }

    public override void Show()
    {

        base.Show();
        // Once the global board is loaded, Show sends no request and does not redraw. The rows
        // already spawned stay as they are.
        if (!bGlobalLeaderboardsLoaded)
        {

            PR_Leaderboard.GetSortedPlayersCustomData("gift_points", false, 0, 8, callbackLeaderboards);
            bLoadingGlobalLeaderboard = true;
        }
    }

    void onGlobal()
    {
        if (!bGlobalLeaderboardsLoaded)
        {
            PR_Leaderboard.GetSortedPlayersCustomData("gift_points", false, 0, 8, callbackLeaderboards);
            bLoadingGlobalLeaderboard = true;
        }
        else
        {

            PopulateItems(globalPlayersList);
        }
    }

    void onFriends()
    {
        if (!bFriendLeaderboardsLoaded)
        {

            // The second argument differs from the global request (true here, false there), and
            // this is the only difference between the two requests.
            PR_Leaderboard.GetSortedPlayersCustomData("gift_points", true, 0, 8, callbackLeaderboards);
            bLoadingGlobalLeaderboard = false;
        }
        else
        {

            PopulateItems(friendPlayersList);
        }
    }

    /// <summary>
    /// Clears the current rows, then spawns one LeaderboardItem per player in list order. Rank
    /// counts from 0, so the first player is passed 0, the second 1, and so on.
    /// </summary>
    void PopulateItems(List<PR_Player> dataList)
    {
        foreach (LeaderboardItem item in itemsList)
        {

            item.DeSpawn();
        }

        itemsList.Clear();

        int rank = 0;

        foreach(PR_Player player in dataList)
        {
            LeaderboardItem item = SpawnManager.instance.SpawnLeaderboardItemSmall();
            item.Initialise(rank, player, "gift_points");
            item.transform.SetParent(parentItems, false);
            item.transform.localScale = new Vector3(1, 1, 1);
            item.transform.localPosition = Vector3.zero;
            itemsList.Add(item);
            rank++;
            
        }

    }

    /// <summary>
    /// Always returns 0. On an OK reply it clears and refills the list chosen by
    /// bLoadingGlobalLeaderboard, marks that list loaded, and draws it. On a non-OK code the cached
    /// lists and loaded flags are left unchanged.
    /// </summary>
    protected virtual int callbackLeaderboards(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            int code = -1;

            JArray JData = PR_Resource.LoadJDataArray(www.text, out code);

            if (code == PR_Resource.HTTP_OK)
            {

                if (bLoadingGlobalLeaderboard)
                {
                    globalPlayersList.Clear();
                    bGlobalLeaderboardsLoaded = true;
                }
                else
                {

                    friendPlayersList.Clear();
                    bFriendLeaderboardsLoaded = true;
                }

                foreach (var item in JData)
                {
                    PR_Player newPlayer = new PR_Player(item as JObject);
                    
                    if (bLoadingGlobalLeaderboard)
                    {
                        globalPlayersList.Add(newPlayer);

                    }
                    else
                    {

                        friendPlayersList.Add(newPlayer);
                    }
                }

                if (bLoadingGlobalLeaderboard)
                {
                    PopulateItems(globalPlayersList);
                }
                else
                {

                    PopulateItems(friendPlayersList);
                }
            }
            else
            {

                UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            // The raw transport error is written to the log only in non-release builds. The user
            // sees it in the message box regardless.
            if (!PR_Config.bReleaseVersion)
            {
                Debug.Log(www.error);
            }

            BusyIndicatorBox.instance.Hide();

            UI_MessageBox.instance.Show(gameObject, "Error", www.error, MessageBoxType.OK, -1, false);

        }

        return 0;
    }
}
