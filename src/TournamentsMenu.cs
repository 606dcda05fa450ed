/*
 * Shows the list of tournament, clan war and boss fight leaderboards plus a paged table of scores
 * for the selected one. SetupMenu asks the server for the leaderboard list until a successful
 * reply sets bLeaderboardsLoaded, and callbackLeaderboards stores it in the shared
 * GlobalVariables.leaderboardsList and spawns one main item per entry. LoadLeaderboard requests
 * ten rows of the current leaderboard by category, and callbackItems replaces the spawned rows and
 * recomputes maxPage from the reply's count. The page buttons step curPageIndex with wraparound
 * before reloading, so curLeaderboardIndex, curPageIndex and maxPage are the state these calls
 * share.
 */
using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class TournamentsMenu : Menu 
{
    public Transform parentLeaderboards;
    public Transform parentItems;
    public GameObject objNoTournaments;
    public GameObject objNoPlayers;
    public UI_Button btnRefresh;
    public UI_Button btnPreviousPage;
    public UI_Button btnNextPage;
    public UI_Button btnLikeFBPage;
    public FontSelector txtTitle;
    public FontSelector txtPageInfo;
    public FontSelector txtYourRank;
    public FontSelector txtYourScore;

    /// <summary>
    /// Starts as a fresh object, not null, so the first comparison in LoadLeaderboard has something
    /// to compare against.
    /// </summary>
    AldaRex.PR_Leaderboard curLeaderboard = new AldaRex.PR_Leaderboard();
    /// <summary>
    /// curLeaderboardIndex starts at -1 and only becomes a real index once LoadLeaderboard
    /// runs. curPageIndex is zero-based and is sent to the server as the page number, while maxPage
    /// is recalculated from every item reply.
    /// </summary>
    int curLeaderboardIndex = -1, curPageIndex, maxPage;
    /// <summary>
    /// Set only in callbackLeaderboards on the first successful reply; after that SetupMenu redraws
    /// the shared list without a new request.
    /// </summary>
    bool bLeaderboardsLoaded;
    /// <summary>
    /// The score rows of the page on screen, as LeaderboardItem objects; foreach casts each
    /// element, so only that type may be added.
    /// </summary>
    protected ArrayList itemsList = new ArrayList();
    /// <summary>
    /// The LeaderboardMainItem entries, one per leaderboard in GlobalVariables.leaderboardsList,
    /// rebuilt by DisplayLeaderboards.
    /// </summary>
    protected ArrayList leaderboardItemsList = new ArrayList();

    protected override void Started()
    {
        base.Started();

        // Each listener names its handler as a string that matches a method of this class, such as
        // onRefresh or onNextPage.
        btnRefresh.AddEventListener(this.gameObject, "onRefresh", "onSelectionChanged");
        btnPreviousPage.AddEventListener(this.gameObject, "onPreviousPage", "onSelectionChanged");
        btnNextPage.AddEventListener(this.gameObject, "onNextPage", "onSelectionChanged");
        btnLikeFBPage.AddEventListener(this.gameObject, "onLikeFBPage", "onSelectionChanged");
    }

    protected override void onBack()
    {
        // Only the score rows are despawned here; the leaderboard entries stay until
        // DisplayLeaderboards clears them on the next setup.
        foreach (LeaderboardItem item in itemsList)
        {
            item.DeSpawn();
        }
        itemsList.Clear();

        // Show Bottom Bar
        Box_BottomBar.instance.Show();

        MainMenuManager.instance.CreateBox(MenuType.MainMenu);
    }

    public override void SetupMenu()
    {
        base.SetupMenu();

        // Hide Bottom Bar
        Box_BottomBar.instance.Hide();

        Debug.Log("Showing Leaderboards Menu");

        // Runs before any reply, so it shows the page and maxPage left from an earlier showing, or
        // Page 1/0 when maxPage has not been set yet.
        UpdatePageInfo();

        txtYourRank.SetText("---");
        txtYourScore.SetText("---");
        
        if (!bLeaderboardsLoaded)
        {
            AldaRex.PR_Combinations.GetAllLeaderboards("all", callbackLeaderboards);
        }
        else
        {
            DisplayLeaderboards();
        }

        // If the shared list already holds entries, the first leaderboard is requested at once,
        // even while a list request is still pending; the first successful callbackLeaderboards
        // also loads index 0.
        if (GlobalVariables.leaderboardsList.Count > 0)
        {
            LoadLeaderboard(0);
        }
    }

    void onLeaderboardInfo()
    {
        DestroyMenu();
        Box_LeaderboardInfo.instance.Show();
    }

    void onRefresh()
    {
        // callbackItems or callbackLeaderboards hides the indicator again when its reply arrives.
        BusyIndicatorBox.instance.Show();

        // Refresh reloads only the first leaderboard, at its current page when it is the one shown.
        // It fetches the list only when the list is empty.
        if (GlobalVariables.leaderboardsList.Count > 0)
        {
            LoadLeaderboard(0);
        }
        else
        {
            AldaRex.PR_Combinations.GetAllLeaderboards("all", callbackLeaderboards);
        }
    }

    /// <summary>
    /// Moves through leaderboards with wraparound. LoadLeaderboard resets curPageIndex, so the new
    /// leaderboard opens on its first page.
    /// </summary>
    void onPrevious()
    {
        // Example: with 4 leaderboards, stepping back from index 0 gives index 3, the last one.
        curLeaderboardIndex--;
        if (curLeaderboardIndex < 0)
        {
            curLeaderboardIndex = GlobalVariables.leaderboardsList.Count - 1;
        }

        LoadLeaderboard(curLeaderboardIndex);
        UpdatePageInfo();
    }

    void onNext()
    {
        curLeaderboardIndex++;
        if (curLeaderboardIndex >= GlobalVariables.leaderboardsList.Count)
        {
            curLeaderboardIndex = 0;
        }

        LoadLeaderboard(curLeaderboardIndex);
        UpdatePageInfo();
    }

    void onPreviousPage()
    {
        curPageIndex--;
        if (curPageIndex < 0)
        {
            // Example: on page 0 with maxPage 3, stepping back gives page 2, shown as Page 3/3.
            curPageIndex = maxPage - 1;
        }

        LoadLeaderboard(curLeaderboardIndex);
        UpdatePageInfo();
    }

    void onNextPage()
    {
        curPageIndex++;
        // Paging past the last page returns to page 0, and LoadLeaderboard keeps this page because
        // the leaderboard is unchanged.
        if (curPageIndex >= maxPage)
        {
            curPageIndex = 0;
        }

        LoadLeaderboard(curLeaderboardIndex);
        UpdatePageInfo();
    }

    void onLikeFBPage()
    {
        Application.OpenURL("fb://page/" + Box_CustomerService.instance.GetFacebokPageID());
    }

    void UpdatePageInfo()
    {
        // curPageIndex is zero-based, so page index 1 of 3 reads Page 2/3.
        txtPageInfo.SetText(string.Format("Page {0}/{1}", curPageIndex + 1, maxPage));
    }

    void DisplayLeaderboards()
    {
        foreach (LeaderboardMainItem item in leaderboardItemsList)
        {
            item.DeSpawn();
        }
        leaderboardItemsList.Clear();

        // The empty-state object is turned off first and turned back on only when the shared list
        // has no entries.
        objNoTournaments.SetActive(false);
        if (GlobalVariables.leaderboardsList.Count <= 0)
        {
            objNoTournaments.SetActive(true);
        }

        foreach (AldaRex.PR_Leaderboard leaderboard in GlobalVariables.leaderboardsList)
        {
            LeaderboardMainItem item = SpawnManager.instance.SpawnLeaderboardMainItem();
            item.Initialise(leaderboard);
            // With worldPositionStays false the item keeps its local values under
            // parentLeaderboards, and they are then reset to unit scale and zero position.
            item.transform.SetParent(parentLeaderboards, false);
            item.transform.localScale = new Vector3(1, 1, 1);
            item.transform.localPosition = Vector3.zero;

            leaderboardItemsList.Add(item);
        }
    }

    /// <summary>
    /// Sets the current leaderboard and asks the server for page curPageIndex, 10 rows per page.
    /// An index outside GlobalVariables.leaderboardsList, or an unknown category, sends no
    /// request, so the list on screen stays as it was.
    /// </summary>
    protected virtual void LoadLeaderboard(int index)
    {
        // With no leaderboards there is nothing to load, whatever page or leaderboard was asked.
        if (index < 0 || index >= GlobalVariables.leaderboardsList.Count)
        {
            return;
        }
        // A switch to another leaderboard starts at its first page.
        if (curLeaderboard != GlobalVariables.leaderboardsList[index])
        {
            curPageIndex = 0;
        }
        curLeaderboardIndex = index;
        curLeaderboard = GlobalVariables.leaderboardsList[curLeaderboardIndex];
        // Every category makes the same call on its own class, passing the leaderboard's my_id, an
        // empty string, the page index, a page size of 10 and callbackItems.
        switch (curLeaderboard.category)
        {
            case "tournament":
                AldaRex.PR_Tournament.LoadLeaderboard(curLeaderboard.my_id, string.Empty, curPageIndex, 10, callbackItems);
                break;

            case "clan_war":
                AldaRex.PR_ClanWar.LoadLeaderboard(curLeaderboard.my_id, string.Empty, curPageIndex, 10, callbackItems);
                break;

            case "boss_fight":
                AldaRex.PR_BossFight.LoadLeaderboard(curLeaderboard.my_id, string.Empty, curPageIndex, 10, callbackItems);
                break;
        }
    }

    /// <summary>
    /// Reads score, total and rank from the reply and writes them into the two labels, so a rank of
    /// 5 among 120 shows as the localised rank text followed by 5/120.
    /// </summary>
    protected virtual int callbackRank(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            int code = -1;

            JObject jData = AldaRex.PR_Resource.LoadJData(www.text, out code);
            if (code == AldaRex.PR_Resource.HTTP_OK)
            {
                int score = AldaRex.PR_Utility.ParseInt(jData, "score");
                int total = AldaRex.PR_Utility.ParseInt(jData, "total");
                int rank = AldaRex.PR_Utility.ParseInt(jData, "rank");

                txtYourScore.SetText(Localisation.instance.GetText("ID_YourScore") + " : " + score, false);
                txtYourRank.SetText(Localisation.instance.GetText("ID_YourRank") + " : " + rank + "/" + total, false);
            }
            else
            {
                UI_MessageBox.instance.Show(gameObject, "Error", www.text);
            }
        }
        else
        {
            if (!AldaRex.PR_Config.bReleaseVersion)
            {
                Debug.Log(www.error);
            }

            // Only this network-error path hides the busy indicator; the success path leaves it as
            // it is.
            BusyIndicatorBox.instance.Hide();
            UI_MessageBox.instance.Show(gameObject, "Error", www.error);
        }

        // Every path returns 0, whatever the reply held.
        return 0;
    }

    /// <summary>
    /// Replaces the shared GlobalVariables.leaderboardsList with every tournament, clan war and
    /// boss fight. A JSON parse failure or a missing "code" leaves code at
    /// -1, and the raw reply text is then shown as the error.
    /// </summary>
    protected virtual int callbackLeaderboards(WWW www)
    {
        // Hidden before any check, so a failed or bad reply does not leave the indicator showing.
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {
            JObject jData = new JObject();
            int code = -1;

            // Any parse exception is swallowed, which leaves code at -1 and sends the reply to the
            // error branch below.
            try
            {
                jData = JObject.Parse(www.text);

                if (jData != null && jData["code"] != null)
                {
                    code = AldaRex.PR_Utility.ParseInt(jData, "code");
                }
            }
            catch (Exception)
            {
            }

            // A successful fetch replaces the shared list, so a repeated one does not add the
            // entries again.
            if (code == AldaRex.PR_Resource.HTTP_OK)
            {
                JArray tournaments = AldaRex.PR_Utility.ParseArray(jData, "tournaments");
                JArray clanWars = AldaRex.PR_Utility.ParseArray(jData, "clan_wars");
                JArray bossFights = AldaRex.PR_Utility.ParseArray(jData, "boss_fights");
                // The three arrays are read before the shared list is cleared, and the list is
                // then filled in a fixed order: tournaments, clan wars, boss fights.
                GlobalVariables.leaderboardsList.Clear();

                // Tournaments
                foreach (JObject jTournament in tournaments)
                {
                    AldaRex.PR_Leaderboard leaderboard = new AldaRex.PR_Leaderboard(jTournament);
                    GlobalVariables.leaderboardsList.Add(leaderboard);
                }

                // ClanWars
                foreach (JObject jClanWar in clanWars)
                {
                    AldaRex.PR_Leaderboard leaderboard = new AldaRex.PR_Leaderboard(jClanWar);
                    GlobalVariables.leaderboardsList.Add(leaderboard);
                }

                // BossFights
                foreach (JObject jBossFight in bossFights)
                {
                    AldaRex.PR_Leaderboard leaderboard = new AldaRex.PR_Leaderboard(jBossFight);
                    GlobalVariables.leaderboardsList.Add(leaderboard);
                }

                // Only the first successful fetch loads leaderboard 0; later fetches refresh the
                // list without changing the scores on screen.
                if (!bLeaderboardsLoaded)
                {
                    bLeaderboardsLoaded = true;

                    if (GlobalVariables.leaderboardsList.Count > 0)
                    {
                        LoadLeaderboard(0);
                    }
                }

                // Runs on every successful fetch, so the entries match the refilled shared list.
                DisplayLeaderboards();
            }
            else
            {
                UI_MessageBox.instance.Show(gameObject, "Error", www.text);
            }
        }
        else
        {
            UI_MessageBox.instance.Show(gameObject, "Error", www.error);
        }

        return 0;
    }

    protected virtual int callbackItems(WWW www)
    {
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {
            JObject jData = new JObject();
            int code = -1;

            try
            {
                jData = JObject.Parse(www.text);

                if (jData != null && jData["code"] != null)
                {
                    code = AldaRex.PR_Utility.ParseInt(jData, "code");
                }
            }
            catch (Exception)
            {
            }

            if (code == AldaRex.PR_Resource.HTTP_OK)
            {
                // The old rows are despawned only after a successful reply; on an error the
                // previous page stays on screen.
                foreach (LeaderboardItem item in itemsList)
                {
                    item.DeSpawn();
                }
                itemsList.Clear();

                // index is the row's position within this page, not its overall rank, and it is
                // passed to each item.
                int index = 0;

                JArray scores = AldaRex.PR_Utility.ParseArray(jData, "message");
                int count = AldaRex.PR_Utility.ParseInt(jData, "count");

                // Rounds up to whole pages of ten with at least one page: a count of 25 gives (25
                // + 9) / 10 = 3, and a count of 0 gives 0, raised to 1.
                maxPage = Mathf.Max(1, (count + 9) / 10);
                UpdatePageInfo();
                // The no-players object follows the rows in this reply, so an empty page shows it
                // even when count is above zero.
                if (scores.Count > 0)
                {
                    objNoPlayers.SetActive(false);
                }
                else
                {
                    objNoPlayers.SetActive(true);
                }

                foreach (JObject jScore in scores)
                {
                    string category = AldaRex.PR_Utility.ParseString(jScore, "category");

                    // A row is spawned before its category is checked, so a row with an unknown
                    // category is still parented and listed but never initialised.
                    LeaderboardItem item = SpawnManager.instance.SpawnLeaderboardItem();
                    switch (category)
                    {
                        case "tournament":
                            AldaRex.PR_TournamentScore tournamentScore = new AldaRex.PR_TournamentScore(jScore);
                            item.Initialise(index, tournamentScore);
                            break;

                        case "clan_war":
                            AldaRex.PR_ClanWarScore clanWarScore = new AldaRex.PR_ClanWarScore(jScore);
                            item.Initialise(index, clanWarScore);
                            break;

                        case "boss_fight":
                            AldaRex.PR_BossFightScore bossFightScore = new AldaRex.PR_BossFightScore(jScore);
                            item.Initialise(index, bossFightScore);
                            break;
                    }

                    // The row keeps its local values under parentItems and is reset to unit scale
                    // and zero position, like the leaderboard entries.
                    item.transform.SetParent(parentItems, false);
                    item.transform.localScale = new Vector3(1, 1, 1);
                    item.transform.localPosition = Vector3.zero;

                    itemsList.Add(item);

                    index++;
                }
            }
            else
            {
                UI_MessageBox.instance.Show(gameObject, "Error", www.text);
            }
        }
        else
        {
            UI_MessageBox.instance.Show(gameObject, "Error", www.error);
        }

        // Returns 0 on success and on every error path.
        return 0;
    }
}
