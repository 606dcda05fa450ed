/*
 * Shows a menu of leaderboards and, for the selected one, one page of scores at a time. SetupMenu
 * fills the shared GlobalVariables.leaderboardsList from the server unless this menu has already
 * loaded it. LoadLeaderboard then asks the server class that matches the category for a page of
 * ten scores. The replies arrive in callbackLeaderboards and callbackItems, which spawn entries
 * through SpawnManager, parent them under the given transforms and keep them in ArrayLists so they
 * can be despawned before the next redraw. The page and currentIndex fields carry the selection
 * between button presses and the next request.
 */
using UnityEngine;
using System;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AldaRex;

public class LeaderboardsMenu : Menu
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
	/// Zero-based page number sent with each request; the player sees it as page + 1.
	/// </summary>
	private int page;
	/// <summary>
	/// Computed in callbackItems from the server's total count, and 0 until a first page of scores
	/// arrives.
	/// </summary>
	private int totalPages;

	/// <summary>
	/// LoadLeaderboard compares this with the requested entry to decide whether the page goes back
	/// to 0.
	/// </summary>
	private PR_Leaderboard currentLeaderboard = new PR_Leaderboard();
	/// <summary>
	/// Stays -1 until LoadLeaderboard accepts an index.
	/// </summary>
	private int currentIndex = -1;

	/// <summary>
	/// Set by the first successful callbackLeaderboards; after that, SetupMenu redraws from the
	/// shared list instead of asking the server again.
	/// </summary>
	private bool bLoadedLeaderboards;

	/// <summary>
	/// Spawned score rows (LeaderboardItem) for the current page.
	/// </summary>
	protected ArrayList itemList = new ArrayList();
	/// <summary>
	/// Spawned leaderboard entries (LeaderboardMainItem), one per shared list entry.
	/// </summary>
	protected ArrayList leaderboardList = new ArrayList();

	#region MONOBEHAVIOUR METHODS
	
	protected override void Started ()
	{
		base.Started ();

		// Handlers are given by name as strings, so these methods must keep exactly these names.
		btnRefresh.AddEventListener(this.gameObject, "onRefresh");
		btnPreviousPage.AddEventListener(this.gameObject, "onPreviousPage");
		btnNextPage.AddEventListener(this.gameObject, "onNextPage");
        btnLikeFBPage.AddEventListener(this.gameObject, "onLikeFBPage");
    }

	/// <summary>
	/// Despawns the score rows and shows the bottom bar again, which SetupMenu hid, before
	/// returning to the main menu.
	/// </summary>
	protected override void onBack ()
	{
		foreach(LeaderboardItem item in itemList)
		{
			item.DeSpawn();
		}
		itemList.Clear();

		Box_BottomBar.Instance.Show();

        MainMenuManager.Instance.CreateBox(MenuType.MainMenu);
    }
	
	public override void SetupMenu ()
	{
		base.SetupMenu ();

		Box_BottomBar.Instance.Hide();

		Debug.Log ("Showing Leaderboards Menu");

		UpdatePageInfo ();
		txtYourRank.SetText ("---");
		txtYourScore.SetText ("---");

		// The first visit fetches the list; later visits rebuild the entries from the list already
		// held.
		if(!bLoadedLeaderboards)
		{
			PR_Combinations.GetAllLeaderboards("all", callbackLeaderboards);
		} else {
			DisplayLeaderboards();		
		}

		// When the shared list already has entries, scores for index 0 are requested at once,
		// without waiting for callbackLeaderboards.
		if(GlobalVariables.leaderboardsList.Count > 0)
		{
			LoadLeaderboard(0);
		}
	}
	
	#endregion

	#region BUTTON CALLBACKS

	void onLeaderboardInfo()
	{
		DestroyMenu();
		Box_LeaderboardInfo.Instance.Show();
	}

	void onRefresh()
	{
		// The busy indicator is hidden again when callbackItems or callbackLeaderboards receives
		// the reply.
		BusyIndicatorBox.Instance.Show();

		if(GlobalVariables.leaderboardsList.Count > 0)
		{
			LoadLeaderboard(0);
		} else {
			PR_Combinations.GetAllLeaderboards("all", callbackLeaderboards);		
		}
	}

	/// <summary>
	/// Steps back through the leaderboards and wraps around; with 3 leaderboards, index 0 goes to
	/// 2.
	/// </summary>
	void onPrevious()
	{		
		this.currentIndex -= 1;
		if(this.currentIndex < 0)
		{
			this.currentIndex = GlobalVariables.leaderboardsList.Count - 1;
		}
		
		LoadLeaderboard(this.currentIndex);
		
		UpdatePageInfo ();
	}
	
	void onNext()
	{
		// Steps forward and wraps from the last leaderboard back to index 0.
		this.currentIndex += 1;
		if(this.currentIndex >= GlobalVariables.leaderboardsList.Count)
		{
			this.currentIndex = 0;
		}
		
		LoadLeaderboard(this.currentIndex);
		
		UpdatePageInfo ();
	}

	void onPreviousPage()
	{
		// The leaderboard stays the same, so LoadLeaderboard keeps this page instead of resetting
		// it; with 3 pages, page 0 wraps to 2.
		this.page -= 1;
		if(this.page < 0)
		{
			this.page = totalPages - 1;
		}

		LoadLeaderboard(this.currentIndex);
		
		// Shows the new page number straight away; callbackItems refreshes it again once the reply
		// brings a new total.
		UpdatePageInfo ();
	}
	
	void onNextPage()
	{
		// Wraps from the last page back to page 0.
		this.page += 1;
		if(this.page >= totalPages)
		{
			this.page = 0;
		}

		LoadLeaderboard(this.currentIndex);
		
		UpdatePageInfo ();
	}

    void onLikeFBPage()
    {
        Application.OpenURL("fb://page/" + Box_CustomerService.Instance.GetFacebokPageID());
    }

	#endregion

	#region SERVER CALLBACKS

	void UpdatePageInfo()
	{
		txtPageInfo.SetText (string.Format ("Page {0}/{1}", (page + 1), totalPages));
	}
	
	void DisplayLeaderboards()
	{
		// Old entries are despawned first, so repeated visits or refreshes do not stack
		// duplicates.
		foreach(LeaderboardMainItem item in leaderboardList)
		{
			item.DeSpawn();
		}
		leaderboardList.Clear();
		
		objNoTournaments.SetActive(false);
		if(GlobalVariables.leaderboardsList.Count <= 0)
		{
			objNoTournaments.SetActive(true);
		}
		
		foreach(PR_Leaderboard leaderboard in GlobalVariables.leaderboardsList)
		{
			LeaderboardMainItem item = SpawnManager.Instance.SpawnLeaderboardMainItem();
			item.Initialise(leaderboard);
			item.transform.SetParent(parentLeaderboards, false);
			item.transform.localScale = new Vector3(1, 1, 1);
			item.transform.localPosition = Vector3.zero;
			
			leaderboardList.Add(item);
		}
	}

	protected virtual void LoadLeaderboard(int newIndex)
	{
		// With no leaderboards there is nothing to load, whatever page or leaderboard was asked.
		if(newIndex < 0 || newIndex >= GlobalVariables.leaderboardsList.Count)
		{
			return;
		}
		// Choosing a different leaderboard starts again from its first page.
		if(currentLeaderboard != GlobalVariables.leaderboardsList[newIndex])
		{
			page = 0;
		}
		this.currentIndex = newIndex;

		currentLeaderboard = GlobalVariables.leaderboardsList[this.currentIndex];

		// Only these three categories send a request, each for 10 rows, the same page size
		// callbackItems uses to count pages.
		switch(currentLeaderboard.category)
		{
			case "tournament":
				PR_Tournament.LoadLeaderboard(currentLeaderboard.id, string.Empty, page, 10, callbackItems);
				break;

			case "clan_war":
				PR_ClanWar.LoadLeaderboard(currentLeaderboard.id, string.Empty, page, 10, callbackItems);
				break;

            case "boss_fight":
                PR_BossFight.LoadLeaderboard(currentLeaderboard.id, string.Empty, page, 10, callbackItems);
                break;
        }
	}
	
	/// <summary>
	/// Fills in the player's own score and rank, shown as rank/total, from a reply with HTTP_OK. It
	/// always returns 0.
	/// </summary>
	protected virtual int callbackRank(WWW www)
	{
		if (String.IsNullOrEmpty(www.error))
		{			
			int responseCode = -1;
                        
			JObject jData = PR_Resource.LoadJData(www.text, out responseCode);
			
			if(responseCode == PR_Resource.HTTP_OK)
			{
				int score = PR_Utility.ParseInt(jData, "score");
				int total = PR_Utility.ParseInt(jData, "total");
				int rank = PR_Utility.ParseInt(jData, "rank");

				txtYourScore.SetText(Localisation.Instance.GetText("ID_YourScore") + " : " + score, false); 
				txtYourRank.SetText(Localisation.Instance.GetText("ID_YourRank") + " : " + rank + "/" + total, false);
			}
			else
			{
				UI_MessageBox.Instance.Show(this.gameObject, "Error", www.text, MessageBoxType.OK);
			}
		}
		else
		{
			// The raw network error is logged only in builds that are not release builds.
			if(!PR_Config.bReleaseVersion)
			{
				Debug.Log(www.error);
			}
			BusyIndicatorBox.Instance.Hide();
			UI_MessageBox.Instance.Show(this.gameObject, "Error", www.error, MessageBoxType.OK);
		}

		return 0;
	}

	/// <summary>
	/// Handles the list of all leaderboards. It replaces the shared GlobalVariables list, which an
	/// earlier visit may have filled.
	/// </summary>
	protected virtual int callbackLeaderboards(WWW www)
	{
		// The indicator is hidden first, so every outcome, including errors, clears it.
		BusyIndicatorBox.Instance.Hide();

		if (String.IsNullOrEmpty(www.error))
		{
			JObject jData = new JObject();
			int responseCode = -1;
			// A reply that is not JSON, or that has no code, leaves responseCode at -1, so the raw
			// text is shown as an error.
			try {
				jData = JObject.Parse(www.text);
				if(jData != null && jData["code"] != null) {
					responseCode = PR_Utility.ParseInt(jData, "code");
				}
			}
			catch(System.Exception)
			{
			}
			
			if (responseCode == PR_Resource.HTTP_OK)
			{
				JArray tournaments = PR_Utility.ParseArray(jData, "tournaments");
				JArray clanWars = PR_Utility.ParseArray(jData, "clan_wars");
                JArray bossFights = PR_Utility.ParseArray(jData, "boss_fights");
				// The list is cleared only after a valid reply, so a failed request keeps the
				// previous list. Entries are added in the order tournaments, clan wars, boss
				// fights, and that order sets the indexes LoadLeaderboard uses.
				GlobalVariables.leaderboardsList.Clear();

                foreach(JObject jsonObj in tournaments)
				{
					PR_Leaderboard leaderboard = new PR_Leaderboard(jsonObj);
					GlobalVariables.leaderboardsList.Add(leaderboard);
				}
				
				foreach(JObject jsonObj in clanWars)
				{
					PR_Leaderboard leaderboard = new PR_Leaderboard(jsonObj);
					GlobalVariables.leaderboardsList.Add(leaderboard);
				}

                foreach (JObject jsonObj in bossFights)
                {
                    PR_Leaderboard leaderboard = new PR_Leaderboard(jsonObj);
                    GlobalVariables.leaderboardsList.Add(leaderboard);
                }

                // Only the first successful load selects index 0 by itself; later refreshes leave
                // the current selection alone.
                if (!bLoadedLeaderboards)
				{
					bLoadedLeaderboards = true;
					if(GlobalVariables.leaderboardsList.Count > 0)
					{
						LoadLeaderboard(0);
					}
				}
				
				DisplayLeaderboards();
			}
			else
			{
				UI_MessageBox.Instance.Show(this.gameObject, "Error", www.text, MessageBoxType.OK);
			}
		}
		else
		{
			UI_MessageBox.Instance.Show(this.gameObject, "Error", www.error, MessageBoxType.OK);
		}

		return 0;
	}

	protected virtual int callbackItems(WWW www)
	{
		BusyIndicatorBox.Instance.Hide();

		if (String.IsNullOrEmpty(www.error))
		{
			JObject jData = new JObject();
			int responseCode = -1;
			try {
				jData = JObject.Parse(www.text);
				if(jData != null && jData["code"] != null) {
					responseCode = PR_Utility.ParseInt(jData, "code");
				}
			}
			catch(System.Exception)
			{
			}
			
			if (responseCode == PR_Resource.HTTP_OK)
			{
				// Old rows are despawned only after a valid reply, so the previous page stays on
				// screen when a request fails.
				foreach(LeaderboardItem item in itemList)
				{
					item.DeSpawn();
				}
				itemList.Clear();

				int index = 0;

				JArray scores = PR_Utility.ParseArray(jData, "message");
                int totalCount = PR_Utility.ParseInt(jData, "count");

                // Rounds up; a count of 25 gives 25 / 10 = 2, and the remainder of 5 makes it 3
                // pages.
                totalPages = totalCount / 10;
                if(totalCount % 10 > 0)
                {
                    totalPages += 1;
                }

				UpdatePageInfo();

				if(scores.Count > 0)
				{
					objNoPlayers.SetActive(false);
				} else {
					objNoPlayers.SetActive(true);
				}

				foreach(JObject score in scores)
				{
					string type = PR_Utility.ParseString(score, "category");

					LeaderboardItem item = SpawnManager.Instance.SpawnLeaderboardItem();

					switch(type)
					{
						case "tournament" :
						{
							PR_TournamentScore data = new PR_TournamentScore(score);
							// The index is the row's position within the current page, starting at
							// 0.
							item.Initialise(index, data);
							break;
						}
						case "clan_war" :
						{
							PR_ClanWarScore data = new PR_ClanWarScore(score);
							item.Initialise(index, data);
							break;
						}
                        case "boss_fight":
                            {
                                PR_BossFightScore data = new PR_BossFightScore(score);
                                item.Initialise(index, data);
                                break;
                            }
                    }
					// Passing false keeps the prefab's local layout; scale and position are then
					// reset so the row sits at the parent's origin.
					item.transform.SetParent(parentItems, false);
					item.transform.localScale = new Vector3(1, 1, 1);
					item.transform.localPosition = Vector3.zero;

					itemList.Add(item);
					
					index += 1;
				}
			}
			else
			{
				UI_MessageBox.Instance.Show(this.gameObject, "Error", www.text, MessageBoxType.OK);
			}
		}
		else
		{
			UI_MessageBox.Instance.Show(this.gameObject, "Error", www.error, MessageBoxType.OK);
		}
		
		return 0;
	}

	#endregion
}
