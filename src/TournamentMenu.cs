/*
 * Runs the tournament screen: it fetches the tournament list, shows details for the tournament
 * that is picked, and lets the player join, leave, pay for a one-time run or open the shop.
 * SetupMenu and onRefresh request the list, and callbackTournaments spawns a row for each entry. A
 * selection arrives through the "onTournamentSelected" Messenger event and is stored in
 * GlobalVariables.tournament, which the button handlers and LoadLeaderboard then read. Server
 * replies come back through the callback methods, which hide the busy indicator and update the
 * panels. Spawned rows are kept in two lists and despawned before each reload and when leaving the
 * menu.
 */
using AldaRex;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Most loading and callback members are virtual, so a subclass can replace how the list,
/// leaderboard and payments are handled.
/// </summary>
public class TournamentMenu : Menu {

	public FontSelector			txtTicketsRequired;
	public FontSelector			txtPrize;
	public FontSelector			txtMyTickets;
	public FontSelector			txtYourScore;
	public FontSelector			txtYourTank;
	public FontSelector			txtTournamentNotStarted;
	public FontSelector			txtAmount;
	public UI_Button			btnParticipate;
	public UI_Button			btnLeaveTournament;
	public UI_Button			btnBuyTickets;
	public UI_Button			btnInvite;
	public UI_Button			btnRefresh;
	public UI_Button			btnPlay;
	public GameObject			objLeaderboard;
	public GameObject			objParticipateChallenge;
	public GameObject			objNoRankings;
	public GameObject			objPlayCoin;
	public GameObject			objPlayGems;
	public GameObject			objPlayTicket;
	public Transform			parentItems;
	public Transform			parentItemsTournament;
	public ToggleGroup			toggleGroup;

	public GameObject				objCoin01;
	public GameObject				objGems01;
	public GameObject				objTicket01;
	public GameObject				objCoin02;
	public GameObject				objGems02;
	public GameObject				objTicket02;

	/// <summary>
	/// itemList holds LeaderboardItem rows and tournamentItemsList holds TournamentItem rows. Each
	/// foreach below casts its elements to one of these types, so adding any other type would throw
	/// InvalidCastException.
	/// </summary>
	protected ArrayList				itemList					= new ArrayList();
	protected ArrayList				tournamentItemsList			= new ArrayList();

	protected override void Started () {
		base.Started ();

		// The string arguments name methods of this component, so they must stay in step with the
		// listener method names in the region below.
		btnParticipate.AddEventListener(gameObject, "onParticipate", "onSelectionChanged");
		btnLeaveTournament.AddEventListener(gameObject, "onLeaveTournament", "onSelectionChanged");
		btnBuyTickets.AddEventListener(gameObject, "onBuyTickets", "onSelectionChanged");
		btnInvite.AddEventListener(gameObject, "onInvite", "onSelectionChanged");
		btnRefresh.AddEventListener(gameObject, "onRefresh", "onSelectionChanged");
		btnPlay.AddEventListener(gameObject, "onPlay", "onSelectionChanged");

		// Until a tournament is selected, the screen shows the "no rankings" placeholder with the
		// participate panel and the not-started text hidden.
		objNoRankings.SetActive(true);

		objParticipateChallenge.SetActive(false);

		txtTournamentNotStarted.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns every pooled row before switching to the main menu, so none stay parented under this
	/// menu.
	/// </summary>
	protected override void onBack () {

		foreach (LeaderboardItem item in itemList) {
			item.DeSpawn();
		}
		foreach (TournamentItem t in tournamentItemsList) {
			t.DeSpawn();
		}

		itemList.Clear();
		tournamentItemsList.Clear();

		MainMenuManager.instance.CreateBox(MenuType.MainMenu);
	}

	public override void SetupMenu () {
		base.SetupMenu ();

		objParticipateChallenge.SetActive(false);
		// After about 1.1 s, if the menu is still active, input to the panel is blocked for 0.1 s
		// and then restored.
		StartCoroutine(CheckMenuActiveBehaviour());

		if (GlobalVariables.tournament != null) {
			Debug.Log("Cur Tournament selected : " + GlobalVariables.tournament.type);
		}

		LoadTournament();
		AssignInfo();
	}

	IEnumerator CheckMenuActiveBehaviour () {

		yield return new WaitForSeconds(1.1f);
		if (this.bActive) {
			this.panel.interactable = false;
			this.panel.blocksRaycasts = false;
			yield return new WaitForSeconds(0.1f);
			this.panel.interactable = true;
			this.panel.blocksRaycasts = true;
		}
	}

	protected virtual void LoadTournament () {
		BusyIndicatorBox.instance.Show();
		// Uses the same query as onRefresh and callbackLeave; the busy indicator stays up until
		// callbackTournaments hides it.
		PR_Tournament.GetTournaments("all", 0, 10, callbackTournaments);
	}

	/// <summary>
	/// The balance label follows the first nonzero requirement, checked in the order tickets,
	/// coins, gems. For example, tickets_required 0 and coins_required 50 shows the player's
	/// credits. If all three are 0, txtMyTickets keeps its previous text. Score and rank always
	/// reset to the "-" and "-/-" placeholders until callbackRank fills them in.
	/// </summary>
	protected virtual void AssignInfo () {

		if (GlobalVariables.tournament != null) {

			var leaderboard = GlobalVariables.tournament;
			txtTicketsRequired.SetText(leaderboard.tickets_required.ToString());

			if (leaderboard.tickets_required > 0) {
				txtMyTickets.SetText(Localisation.instance.GetText ("ID_MyTickets") + " : " + GlobalVariables.Player.tickets);
			} else if (leaderboard.coins_required > 0) {
				txtMyTickets.SetText(string.Format(Localisation.instance.GetText ("ID_MyCoins") + " : " + GlobalVariables.Player.credits));
			} else if (leaderboard.gems_required > 0) {
				txtMyTickets.SetText(string.Format(Localisation.instance.GetText ("ID_MyGems") + " : " + GlobalVariables.Player.gems));
			}

		}

		txtYourScore.SetText(Localisation.instance.GetText ("ID_YourScore") + " : -");
		txtYourTank.SetText(Localisation.instance.GetText ("ID_YourRank") + " : -/-");

	}

	protected override void OnScriptEnable () {
		base.OnScriptEnable ();

		// This is paired with RemoveListener on disable, so a disabled menu gets no selections.
		// onTournamentSelected also checks bActive itself.
		Messenger<PR_Leaderboard>.AddListener("onTournamentSelected", 	onTournamentSelected);

	}

	protected override void OnScriptDisable () {
		base.OnScriptDisable ();

		Messenger<PR_Leaderboard>.RemoveListener("onTournamentSelected", onTournamentSelected);
	}


	#region "listener"
	void onParticipate () {

		// A player who already has a tournament_id may only join a "onetime" tournament. Because
		// && short-circuits, the type is read only when tournament_id is set. In either case,
		// GlobalVariables.tournament must already be selected before the Participate call.
		if (!string.IsNullOrEmpty(GlobalVariables.Player.tournament_id) && GlobalVariables.tournament.type != "onetime") {
			UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_TournamentParticipated", MessageBoxType.OK, -1, true);
			return;
		}

		BusyIndicatorBox.instance.Show();
		PR_Tournament.Participate(GlobalVariables.tournament.ID, callbackParticipate);
	}

	void onLeaveTournament () {

		if (!string.IsNullOrEmpty(GlobalVariables.Player.tournament_id)) {
			// Only shows a confirmation with code 4; the leave request itself is sent from
			// onMessageBoxOKClicked. Nothing happens if the player has no tournament_id.
			UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_TournamentLeaveConfirm", MessageBoxType.OK_CANCEL, 4, true);
		}
	}

	void onBuyTickets () {

		GlobalVariables.lastMenu = MenuType.TournamentMenu;
		Box_Shop.instance.Show();
	}

	void onInvite () {

		// When the player is not logged in, this only starts the Facebook login, so no invite is
		// sent until the button is pressed again.
		if (Facebook.Unity.FB.IsLoggedIn) {
			FacebookManager.instance.InviteFriends("ID_FishingWars", "ID_SharingMessage");
		}
		else {
			AldaRex.AldaRex.LoginWithFacebook();
		}
	}

	/// <summary>
	/// The codes match the ones passed to UI_MessageBox.Show: 4 comes from the leave confirmation
	/// and 5 from onPlay's not-enough-currency warning. Other codes, such as 1 from
	/// callbackParticipate, do nothing here.
	/// </summary>
	void onMessageBoxOKClicked (int returnedCode) {

		if (returnedCode == 4) {
			BusyIndicatorBox.instance.Show();
			// Leaving uses the tournament's my_id, not the ID used for joining and the
			// leaderboard.
			PR_Tournament.LeaveTournament(GlobalVariables.tournament.my_id, callbackLeave);
		}
		else if (returnedCode == 5) {
			Box_Shop.instance.Show();
		}
	}

	/// <summary>
	/// Leaderboard rows are cleared at once. Tournament rows are replaced only when
	/// callbackTournaments succeeds.
	/// </summary>
	void onRefresh () {
		BusyIndicatorBox.instance.Show();
		PR_Tournament.GetTournaments("all", 0, 10, callbackTournaments);

		foreach (LeaderboardItem item in itemList) {
			item.DeSpawn();
		}
		itemList.Clear();
	}

	/// <summary>
	/// Every panel, the Play button and all leaderboard rows are reset first, then set again
	/// according to whether the player is in this tournament.
	/// </summary>
	protected virtual void onTournamentSelected (PR_Leaderboard tournament) {

		if (!bActive)
			return;

		GlobalVariables.tournament = tournament;
		Debug.Log ("Tournament selected : " + tournament.type);

		objNoRankings.SetActive(false);
		txtTournamentNotStarted.gameObject.SetActive(false);
		txtPrize.gameObject.SetActive(false);
		objLeaderboard.SetActive(false);

		foreach (LeaderboardItem item in itemList) {
			item.DeSpawn();
		}
		itemList.Clear();

		btnPlay.gameObject.SetActive(false);

		// Membership means the tournament's players collection contains the player's my_id.
		if (tournament.players.Contains(GlobalVariables.Player.my_id)) {

			objParticipateChallenge.SetActive(false);

			if (tournament.started) {
				objLeaderboard.SetActive(true);
				LoadLeaderboard();
			} else {
				txtTournamentNotStarted.gameObject.SetActive(true);
				// The not-started text shows how many players are still missing: for example,
				// players_required 8 and num_players 5 formats 3.
				string szText = string.Format(Localisation.instance.GetText ("ID_TournamentNotStartedYet"), tournament.players_required - tournament.num_players);
				txtTournamentNotStarted.SetText(szText);
			}

			if (tournament.type == "onetime") {
				// Play is offered only while no one-time tournament is being played.
				// playing_tournament is set in callbackAddCredits.
				if (GlobalVariables.playing_tournament == null) {
					btnPlay.gameObject.SetActive(true);
				}

				objPlayCoin.SetActive(false);
				objPlayGems.SetActive(false);
				objPlayTicket.SetActive(false);

				// If both coins and gems are above 0, both icons show and txtAmount ends up with
				// the gems value, since it is written last. objPlayTicket is never turned back on
				// here.
				if (tournament.coins > 0) {
					objPlayCoin.SetActive(true);
					txtAmount.SetText(tournament.coins.ToString());
				}
				if (tournament.gems > 0) {
					objPlayGems.SetActive(true);
					txtAmount.SetText(tournament.gems.ToString());
				}
			}
		}
		else {

			// For a non-member, the screen shows the tournament description as the prize text and
			// the participate panel.
			txtPrize.gameObject.SetActive(true);
			txtPrize.SetText(PR_Utility.ParseString(tournament.description, "mm", false));

			objNoRankings.SetActive(false);
			objParticipateChallenge.SetActive(true);
		}

		objCoin01.SetActive(false);
		objGems01.SetActive(false);
		objTicket01.SetActive(false);

		objCoin02.SetActive(false);
		objGems02.SetActive(false);
		objTicket02.SetActive(false);

		// The icon pairs and the buy-button label follow the same tickets, coins, gems order as
		// AssignInfo. When all requirements are 0, every icon is hidden and the button keeps its
		// previous label.
		if (tournament.tickets_required > 0) {
			objTicket01.SetActive(true);
			objTicket02.SetActive(true);

			btnBuyTickets.SetText("ID_BuyMoreTickets", true);
		}
		else if (tournament.coins_required > 0) {
			objCoin01.SetActive(true);
			objCoin02.SetActive(true);

			btnBuyTickets.SetText("ID_BuyMoreCoins", true);
		}
		else if (tournament.gems_required > 0) {
			objGems01.SetActive(true);
			objGems02.SetActive(true);

			btnBuyTickets.SetText("ID_BuyMoreGems", true);
		}

		AssignInfo();
	}

	/// <summary>
	/// Sends two requests at once. callbackLeaderboard hides the busy indicator, while callbackRank
	/// hides it only on a network error.
	/// </summary>
	protected virtual void LoadLeaderboard () {

		foreach (LeaderboardItem item in itemList) {
			item.DeSpawn();
		}
		itemList.Clear();

		BusyIndicatorBox.instance.Show();
		txtYourScore.SetText(Localisation.instance.GetText ("ID_YourScore") + " : -");
		txtYourTank.SetText(Localisation.instance.GetText ("ID_YourRank") + " : -/-");

		PR_Tournament.GetPlayerRank(GlobalVariables.tournament.ID, callbackRank);
		PR_Tournament.LoadLeaderboard(GlobalVariables.tournament.ID, string.Empty, 0, 30, callbackLeaderboard);
	}

	/// <summary>
	/// This is the only handler that checks for a missing selection. Coins are checked before gems:
	/// with coins 100 and credits 80, the warning opens with code 5, which leads to the shop. If
	/// coins and gems are both 0, iCost stays 0 and the else branch still calls AddGems with 0.
	/// </summary>
	protected virtual void onPlay () {

		if (GlobalVariables.tournament == null) {
			UI_MessageBox.instance.Show(gameObject, "Warning!", "Please select a tournament", MessageBoxType.OK, -1, false);
			return;
		}

		int iCost = 0;
		if (GlobalVariables.tournament.coins > 0) {
			iCost = GlobalVariables.tournament.coins;
			if (GlobalVariables.Player.credits < GlobalVariables.tournament.coins) {
				UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_NotEnoughCreditsToEnter", MessageBoxType.OK_CANCEL, 5, true);
				return;
			}
		}
		else if (GlobalVariables.tournament.gems > 0) {
			iCost = GlobalVariables.tournament.gems;
			if (GlobalVariables.Player.gems < GlobalVariables.tournament.gems) {
				UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_NotEnoughCreditsToEnter", MessageBoxType.OK_CANCEL, 5, true);
				return;
			}
		}

		BusyIndicatorBox.instance.Show();
		// Deduct player coins
		if (GlobalVariables.tournament.coins > 0) {
			// The negative amount deducts the entry cost. callbackAddCredits handles the reply for
			// both currencies.
			PR_PlayerBase.AddCredits(-iCost, "tournament", GlobalVariables.gameType.ToString (), callbackAddCredits);
		}
		else {
			PR_PlayerBase.AddGems(-iCost, "tournament", GlobalVariables.gameType.ToString (), callbackAddCredits);
		}


	}
	#endregion

	#region "callback"
	/// <summary>
	/// On success, a Clone of the selected tournament is stored as playing_tournament. That blocks
	/// the Play button in onTournamentSelected, and onBack then leaves the menu.
	/// </summary>
	protected virtual int callbackAddCredits (WWW www) {

		BusyIndicatorBox.instance.Hide();

		if (string.IsNullOrEmpty (www.error)) {

			int iCode = -1;
			// LoadJData returns the response code through iCode, and only HTTP_OK counts as
			// success.
			var jo = PR_Resource.LoadJData(www.text, out iCode);

			if (iCode == PR_Resource.HTTP_OK) {
				// Set global tournament variable
				GlobalVariables.playing_tournament = GlobalVariables.tournament.Clone();

				string szTitle = Localisation.instance.GetText("ID_Successful");
				string szText = string.Format(Localisation.instance.GetText ("ID_TournamentOneTimeActivated"), GlobalVariables.playing_tournament.secondary_type);
				UI_MessageBox.instance.Show(gameObject, szTitle, szText, MessageBoxType.OK, -1, false);

				onBack();
			}
			else {
				UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		}
		else {
			if (!PR_Config.bReleaseVersion) {
				Debug.Log (www.error);
			}

			BusyIndicatorBox.instance.Hide();
			UI_MessageBox.instance.Show(gameObject, "Error", www.error, MessageBoxType.OK, -1, false);
		}

		return 0;
	}

	/// <summary>
	/// Fills the score and rank labels. For example, score 1200, rank 3 and total 20 produce "… :
	/// 1200" and "… : 3/20". On success it leaves the busy indicator to callbackLeaderboard.
	/// </summary>
	protected virtual int callbackRank (WWW www) {

		if (string.IsNullOrEmpty (www.error)) {
			int iCode = -1;
			var jo = PR_Resource.LoadJData(www.text, out iCode);

			if (iCode == PR_Resource.HTTP_OK) {
				int iScore = PR_Utility.ParseInt(jo, "score");
				int iTotal = PR_Utility.ParseInt(jo, "total");
				int iRank = PR_Utility.ParseInt(jo, "rank");

				txtYourScore.SetText(Localisation.instance.GetText ("ID_YourScore") + " : " + iScore);
				txtYourTank.SetText(Localisation.instance.GetText ("ID_YourRank") + " : " + iRank + "/" + iTotal);
			}
			else {
				UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		}
		else {
			if (!PR_Config.bReleaseVersion) {
				Debug.Log (www.error);
			}

			BusyIndicatorBox.instance.Hide();
			UI_MessageBox.instance.Show(gameObject, "Error", www.error, MessageBoxType.OK, -1, false);
		}

		return 0;
	}

	/// <summary>
	/// On HTTP_OK, both row lists are despawned and rebuilt from the reply. Each array element must
	/// be a JObject, since foreach casts it.
	/// </summary>
	protected virtual int callbackTournaments (WWW www) {

		BusyIndicatorBox.instance.Hide();

		if (string.IsNullOrEmpty (www.error)) {
			int iCode = -1;
			var ja = PR_Resource.LoadJDataArray(www.text, out iCode);

			if (iCode == PR_Resource.HTTP_OK) {
				// Clear added tournament items
				foreach (TournamentItem t in tournamentItemsList) {
					t.DeSpawn();
				}
				tournamentItemsList.Clear();

				foreach (LeaderboardItem item in itemList) {
					item.DeSpawn();
				}
				itemList.Clear();

				// Add new tournament items
				foreach (Newtonsoft.Json.Linq.JObject jtournament in ja) {
					PR_Tournament tournament = new PR_Tournament(jtournament);
					TournamentItem nItem = SpawnManager.instance.SpawnTournamentItem();
					nItem.Initialise (tournament, toggleGroup);
					// Passing false keeps the local transform. Position and scale are then set
					// explicitly, so each pooled row starts at zero offset and unit scale.
					nItem.transform.SetParent(parentItemsTournament, false);
					nItem.transform.localPosition = Vector3.zero;
					nItem.transform.localScale = new Vector3(1, 1, 1);

					tournamentItemsList.Add(nItem);
				}
			}
			else {
				UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}

		}
		else {
			if (!PR_Config.bReleaseVersion) {
				Debug.Log (www.error);
			}

			BusyIndicatorBox.instance.Hide();
			UI_MessageBox.instance.Show(gameObject, "Error", www.error, MessageBoxType.OK, -1, false);
		}

		return 0;
	}



	/// <summary>
	/// Rows are numbered from 0 in the server's array order and passed to each item with its score.
	/// The "no rankings" placeholder shows only when the array is empty.
	/// </summary>
	protected virtual int callbackLeaderboard (WWW www) {

		BusyIndicatorBox.instance.Hide();

		if (string.IsNullOrEmpty (www.error)) {
			int iCode = -1;
			var ja = PR_Resource.LoadJDataArray(www.text, out iCode);

			if (iCode == PR_Resource.HTTP_OK) {
				foreach (LeaderboardItem item in itemList) {
					item.DeSpawn();
				}
				itemList.Clear();

				int iRank = 0;
				foreach (Newtonsoft.Json.Linq.JObject jScore in ja) {
					PR_TournamentScore score = new PR_TournamentScore(jScore);
					LeaderboardItem nItem = SpawnManager.instance.SpawnLeaderboardItem();
					nItem.Initialise (iRank, score);
					nItem.transform.SetParent(parentItems, false);
					nItem.transform.localScale = new Vector3(1, 1, 1);
					nItem.transform.localPosition = Vector3.zero;

					itemList.Add(nItem);
					iRank ++;
				}

				if (ja.Count > 0) {
					objNoRankings.SetActive(false);
				}
				else {
					objNoRankings.SetActive(true);
				}
			}
			else {
				UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}

		}
		else {
			UI_MessageBox.instance.Show(gameObject, "Error", www.error, MessageBoxType.OK, -1, false);
		}

		return 0;
	}

	/// <summary>
	/// The reply is parsed as a raw JObject and must contain "code"; if it does not, the whole text
	/// is shown as an error.
	/// </summary>
	protected virtual int callbackParticipate (WWW www) {

		BusyIndicatorBox.instance.Hide();

		if (string.IsNullOrEmpty(www.error)) {

			var jo = Newtonsoft.Json.Linq.JObject.Parse(www.text);
			if (jo["code"] != null) {

				int iCode = PR_Utility.ParseInt(jo, "code");
				if (iCode == PR_Resource.HTTP_OK) {

					var jTournament = PR_Utility.ParseHashtable(jo, "tournament");
					var jPlayer = PR_Utility.ParseHashtable(jo, "player");
					// The player JSON is written to PR_Profile.Player before
					// GlobalVariables.Player is reassigned from PR_Player.Player. The AddScores
					// call below then reads tournament_id from that reassigned player.
					PR_Profile.Player = jPlayer.ToString();

					// Assign player info again
					GlobalVariables.Player = PR_Player.Player;

					UI_MessageBox.instance.Show (gameObject, "ID_Congratulations", "ID_TournamentEntered", MessageBoxType.OK, 1, true);

					objParticipateChallenge.SetActive(false);

					// Save player interaction
					PR_Tournament.AddScores(GlobalVariables.Player.tournament_id, string.Empty, "mm", GlobalVariables.gameType.ToString(), 100, false, null);

					PR_Tournament tournament = new PR_Tournament(jTournament);

					// Broadcasts the tournament built from the server's reply, not the one stored
					// in GlobalVariables.tournament.
					Messenger<PR_Tournament>.Invoke("TournamentEntered", tournament);

					if (tournament.started) {
						txtTournamentNotStarted.gameObject.SetActive(false);
						objLeaderboard.SetActive(true);
						LoadLeaderboard();
					}
					else {
						string szText = string.Format(Localisation.instance.GetText ("ID_TournamentNotStartedYet"), tournament.players_required - tournament.num_players);
						txtTournamentNotStarted.gameObject.SetActive(true);
						txtTournamentNotStarted.SetText(szText);

						objLeaderboard.SetActive(false);
					}

					// Unlike onTournamentSelected, this shows Play for a one-time tournament
					// without checking playing_tournament.
					if (tournament.type == "onetime") {
						btnPlay.gameObject.SetActive(true);
					}

				}
				else {
					UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
				}
			}
			else {
				UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}

		}
		else {
			UI_MessageBox.instance.Show(gameObject, "Error", www.error, MessageBoxType.OK, -1, false);
		}

		return 0;
	}

	/// <summary>
	/// On success, the busy indicator stays visible because the chained GetTournaments request is
	/// finished by callbackTournaments, which hides it. The same "TournamentEntered" event carries
	/// the updated tournament after leaving.
	/// </summary>
	protected virtual int callbackLeave (WWW www) {

		if (string.IsNullOrEmpty(www.error)) {

			var jo = Newtonsoft.Json.Linq.JObject.Parse(www.text);
			if (jo["code"] != null) {

				int iCode = PR_Utility.ParseInt(jo, "code");
				if (iCode == PR_Resource.HTTP_OK) {
					var jPlayer = PR_Utility.ParseHashtable(jo, "player");
					PR_Profile.Player = jPlayer.ToString();
					GlobalVariables.Player = PR_Player.Player;

					ToastBox.instance.Show("Successful", false);

					var jTournament = PR_Utility.ParseHashtable(jo, "tournament");
					PR_Tournament tournament = new PR_Tournament(jTournament);

					Messenger<PR_Tournament>.Invoke("TournamentEntered", tournament);
					PR_Tournament.GetTournaments("all", 0, 10, callbackTournaments);
				}
				else {
					BusyIndicatorBox.instance.Hide();
					UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
				}
			}
			else {
				BusyIndicatorBox.instance.Hide();
				UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}

		}
		else {
			BusyIndicatorBox.instance.Hide();
			UI_MessageBox.instance.Show(gameObject, "Error", www.error, MessageBoxType.OK, -1, false);
		}

		return 0;
	}
	#endregion
}
