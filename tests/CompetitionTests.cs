// Competitions and the rest, through the game's own classes from Boot.Start(), against the GameServer and
// PhotonServer stand-ins hosted here: the leaderboards' pages, taking part in a tournament and its ranking, the
// one-time tournament's fee, the daily quests and their claims, the boss fight, help and rules, the games lists,
// the unlock code, the loading box, the anti-cheat detection at a table and the stored preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using AldaRex;
using GameWebServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static TestUi;

public class CompetitionTests : IDisposable
{
	/// <summary>
	/// FbId and FbName identify this device's player: SignIn logs in with them, SitAtATable puts
	/// FbId in the room name, and the tournament rankings expect FbName in their rows.
	/// </summary>
	const string FbId = "1717", FbName = "Aung Aung";
	/// <summary>
	/// xUnit builds a new instance of the class for each test, so every test gets its own
	/// GameServer, Photon server and prefs folder, and Dispose stops them.
	/// </summary>
	readonly GameServer server = new GameServer();
	/// <summary>
	/// The Photon server's port is read back from photon.Port when PHOTON_SERVER is set, so no port
	/// is fixed here.
	/// </summary>
	readonly PhotonServer.Server photon = new PhotonServer.Server(0) { Quiet = true }.Start();
	/// <summary>
	/// The "N" format gives 32 hex digits with no hyphens, which makes a unique folder name;
	/// Dispose deletes the folder with everything in it.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), "competition-tests-" + Guid.NewGuid().ToString("N"));

	public CompetitionTests()
	{
		// Host.Reset runs here and again in Dispose, so each test starts and ends with the host in
		// its reset state.
		Host.Reset();
		Directory.CreateDirectory(prefs);
		// Environment variables belong to the whole process, so PREFS_DIR, GAME_SERVER_URL and
		// PHOTON_SERVER are seen by anything running in it, including other test instances.
		Environment.SetEnvironmentVariable("PREFS_DIR", prefs);
		// The server starts on the port FreePort returns, and its Url is then published as
		// GAME_SERVER_URL.
		int port = FreePort();
		server.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
		// Static state outlives the test instance, so a sign-in, a cached leaderboard list or a
		// joined tournament left by an earlier test would leak into this one without these resets.
		PlayerPrefs.DeleteAll();
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.User = null;
		GlobalVariables.bUpdatedChecked = false;
		GlobalVariables.leaderboardsList.Clear();
		GlobalVariables.tournament = null;
		GlobalVariables.playing_tournament = null;
	}

	public void Dispose()
	{
		// Only tests that reached StartMenu or a table are connected, so the disconnect is made
		// conditional.
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		server.Stop();
		photon.Stop();
		// An IOException during cleanup is swallowed, so a file still held open does not fail the
		// test after its assertions have passed.
		try { Directory.Delete(prefs, true); } catch (IOException) { }
	}

	// a player of the server (signed in on the server, not on this device): their player record
	JObject Register(string fbId, string name)
	{
		// Uses the same login endpoint as SignIn but stores nothing in PR_Profile, so the device's
		// own session is left untouched.
		Request request = new Request { Method = "POST", Path = "/user/login_facebook" };
		request.Params["fb_id"] = fbId;
		request.Params["fb_token"] = "token";
		request.Params["name"] = name;
		JObject data = (JObject)server.Handle(request)["data"];
		// Returns the server's own stored JObject rather than a copy from the response, so later
		// server-side changes such as tournament_id or credits can be read from it directly.
		return server.Players[(string)data["player"]["_id"]];
	}

	// a request of another player's session
	JObject Call(JObject player, string method, string path, params (string, string)[] fields)
	{
		// Each call logs the player in again to get a fresh access token; only fb_id is sent, and
		// the name stays as registered.
		Request login = new Request { Method = "POST", Path = "/user/login_facebook" };
		login.Params["fb_id"] = (string)player["fb_id"];
		login.Params["fb_token"] = "token";
		Request request = new Request { Method = method, Path = path };
		request.Params["access_token"] = (string)server.Handle(login)["data"]["access_token"];
		// The fields are written after access_token, so a field with that key would replace the
		// token.
		foreach (var (key, value) in fields)
			request.Params[key] = value;
		return server.Handle(request);
	}

	// this device's player, signed in earlier (the session stored): their player record
	JObject SignIn()
	{
		Request request = new Request { Method = "POST", Path = "/user/login_facebook" };
		request.Params["fb_id"] = FbId;
		request.Params["fb_token"] = "token";
		request.Params["name"] = FbName;
		JObject data = (JObject)server.Handle(request)["data"];
		// The round-trip "o" format stores the current UTC time as the start time of the profile's
		// life.
		PlayerProfile.LifeStartTime = DateTime.UtcNow.ToString("o");
		// The token, user and player JSON are stored as the device's session, so Boot.Start finds
		// a player already signed in and needs no login screen.
		PR_Profile.AccessToken = (string)data["access_token"];
		PR_Profile.User = data["user"].ToString();
		PR_Profile.Player = data["player"].ToString();
		return server.Players[(string)data["player"]["_id"]];
	}

	// the start up to the main menu, its application check done and Photon connected
	MyMainMenu StartMenu()
	{
		Boot.Start();
		// Every RunUntil result is asserted, so a start that never reaches the menu, the update
		// check or a Photon connection fails here and not in a later step.
		Assert.True(Host.RunUntil(() => Find<MyMainMenu>() != null && GlobalVariables.bUpdatedChecked && PhotonNetwork.connected, 30));
		// A second wait is needed because the menu object can exist before it is shown.
		Assert.True(Host.RunUntil(() => Shown(Find<MyMainMenu>()), 5));
		return Find<MyMainMenu>();
	}

	// the player alone at a Shan Koe Mee table of their own (a private room)
	PhotonNetworkManager SitAtATable()
	{
		// The game type and the private environment are set before the rooms menu opens, because
		// that menu is the one that creates the room.
		GlobalVariables.gameType = GameType.ShanKoeMee;
		GlobalVariables.environment = EnvironmentType.Private;
		MainMenuManager.instance.CreateMenu(MenuType.JoinRoomsMenu);
		// Running the host for a moment lets the new menu come into being before Find looks for
		// it.
		Host.Run(0.5f);
		JoinRoomsMenu menu = Find<JoinRoomsMenu>();
		// The password and its confirmation match, so creating the room goes through.
		menu.inputRoomName.text = "table " + FbId;
		menu.inputPassword.text = "secret";
		menu.inputPasswordConfirm.text = "secret";
		Host.Click(menu.btnCreateNewRoom.gameObject);
		// The wait covers the player's own avatar and its player as well as the network manager,
		// because callers go on to use AvaterManager.instance.myAvater.
		Assert.True(Host.RunUntil(() => Find<PhotonNetworkManager>() != null && AvaterManager.instance.myAvater != null
			&& AvaterManager.instance.myAvater.myPlayer != null, 15));
		return Find<PhotonNetworkManager>();
	}

	// a text of the game in the current language (the game ships none: the id is shown)
	static void SetText(string id, string text)
	{
		// GetTexts is a non-public instance method, reached through reflection and called with the
		// current Language; the returned dictionary's entry is overwritten, and the tournament
		// test's check of the filled "{0}" depends on later lookups seeing this write.
		MethodInfo texts = typeof(Localisation).GetMethod("GetTexts", BindingFlags.Instance | BindingFlags.NonPublic);
		((Dictionary<string, string>)texts.Invoke(Localisation.instance, new object[] { Localisation.instance.Language }))[id] = text;
	}

	static List<LeaderboardItem> Rows(Transform parent)
	{
		// Enumerating a Transform yields only its direct children; inactive rows and children
		// without a LeaderboardItem are skipped, so hidden rows are not counted.
		return parent.Cast<Transform>().Select(t => t.GetComponent<LeaderboardItem>()).Where(i => i != null && i.gameObject.activeSelf).ToList();
	}

	[Fact]
	public void LeaderboardsPageThroughATournamentsRowsTenAtATime()
	{
		SignIn();
		// 23 weekly scores with score i: at ten rows a page they split 10, 10 and 3, hence "Page
		// x/3", and the highest score, P23, is ranked first.
		server.LeaderboardScores["tournament_weekly"] = Enumerable.Range(1, 23).Select(i => new JObject { { "_id", "s" + i },
			{ "category", "tournament" }, { "tournament_id", "tournament_weekly" }, { "player_name", "P" + i }, { "score", i } }).ToList();
		// The one-time leaderboard gets the first two entries (P1 and P2), giving a single page of
		// two rows.
		server.LeaderboardScores["tournament_onetime"] = server.LeaderboardScores["tournament_weekly"].Take(2).ToList();
		MyMainMenu main = StartMenu();
		Host.Click(main.btnTournaments.gameObject);
		LeaderboardsMenu menu = null;
		Assert.True(Host.RunUntil(() => (menu = Find<LeaderboardsMenu>()) != null && Rows(menu.parentItems).Count == 10, 10));
		Assert.Equal("Page 1/3", menu.txtPageInfo.Text);
		Assert.Equal("P23", Rows(menu.parentItems).OrderBy(r => r.rank).First().txtName.Text);

		Host.Click(menu.btnNextPage.gameObject);
		// Page 2 holds ranks 11 to 20, that is scores 13 down to 4, so P13 is its first row.
		Assert.True(Host.RunUntil(() => Rows(menu.parentItems).Any(r => r.txtName.Text == "P13"), 10));
		Assert.Equal("Page 2/3", menu.txtPageInfo.Text);
		Host.Click(menu.btnNextPage.gameObject);
		Assert.True(Host.RunUntil(() => Rows(menu.parentItems).Count == 3, 10));
		// Ranks 21 to 23 carry scores 3, 2 and 1.
		Assert.Equal(new[] { "P3", "P2", "P1" }, Rows(menu.parentItems).OrderBy(r => r.rank).Select(r => r.txtName.Text).ToArray());
		// past the last page comes the first, before the first the last
		Host.Click(menu.btnNextPage.gameObject);
		Assert.True(Host.RunUntil(() => Rows(menu.parentItems).Count == 10, 10));
		Assert.Equal("Page 1/3", menu.txtPageInfo.Text);
		Host.Click(menu.btnPreviousPage.gameObject);
		Assert.True(Host.RunUntil(() => Rows(menu.parentItems).Count == 3, 10));
		Assert.Equal("Page 3/3", menu.txtPageInfo.Text);
		// the next leaderboard starts at its first page
		menu.SendMessage("onNext");
		Assert.True(Host.RunUntil(() => Rows(menu.parentItems).Count == 2, 10));
		Assert.Equal("Page 1/1", menu.txtPageInfo.Text);

		// a second visit lists each leaderboard once; with none on the server the pages do nothing
		int count = GlobalVariables.leaderboardsList.Count;
		// onBack closes the menu; old == null relies on Unity reporting a destroyed object as
		// equal to null, and the main menu's tournaments button then opens a new LeaderboardsMenu.
		Action reopen = () => {
			LeaderboardsMenu old = menu;
			menu.SendMessage("onBack");
			Assert.True(Host.RunUntil(() => old == null && Find<MyMainMenu>() != null, 5));
			Host.Click(Find<MyMainMenu>().btnTournaments.gameObject);
			Assert.True(Host.RunUntil(() => (menu = Find<LeaderboardsMenu>()) != null, 5));
		};
		reopen();
		// The active leaderboard entries must equal the count from the first visit, so a reopened
		// menu does not add a second copy of each.
		Assert.True(Host.RunUntil(() => menu.parentLeaderboards.Cast<Transform>().Count(t => t.gameObject.activeSelf) == count, 10));
		// With all three event lists empty the server has nothing to list, and leaderboardsList
		// ends up empty.
		foreach (string kind in new[] { "tournaments", "clan_wars", "boss_fights" })
			server.MenuEvents[kind].Clear();
		reopen();
		Assert.True(Host.RunUntil(() => GlobalVariables.leaderboardsList.Count == 0, 10));
		// Paging with no leaderboard loaded must not log an exception.
		List<string> log = LogOf(() => { Host.Click(menu.btnNextPage.gameObject); Host.Click(menu.btnPreviousPage.gameObject); });
		Assert.DoesNotContain(log, l => l.Contains("Exception"));
	}

	[Fact]
	public void APlayerJoinsATournamentHisScoresShowInItsRankingAndLeavingAsksFirst()
	{
		JObject me = SignIn();
		JObject other = Register("2828", "Mya Mya");
		// The text gets a "{0}" placeholder, so the menu's filled-in count of missing players can
		// be checked.
		SetText("ID_TournamentNotStartedYet", "{0} more players needed");
		MyMainMenu main = StartMenu();
		main.SendMessage("onTournament");
		TournamentMenu menu = null;
		// The item is looked up again on every call, because refreshing the menu can replace the
		// items.
		Func<TournamentItem> weekly = () => UnityEngine.Object.FindObjectsOfType<TournamentItem>().FirstOrDefault(i => i.tournament.ID == "tournament_weekly");
		Assert.True(Host.RunUntil(() => (menu = Find<TournamentMenu>()) != null && weekly() != null, 10));
		Host.Run(1.5f);
		// Selecting the weekly tournament shows the participate panel.
		Host.Click(weekly().toggle.gameObject);
		Assert.True(menu.objParticipateChallenge.activeSelf);

		Host.Click(menu.btnParticipate.gameObject);
		// The server's stored record is checked as well as the client's not-started text.
		Assert.True(Host.RunUntil(() => (string)me["tournament_id"] == "tournament_weekly" && menu.txtTournamentNotStarted.gameObject.activeSelf, 10));
		// two players are needed and one has joined
		Assert.Equal("1 more players needed", menu.txtTournamentNotStarted.Text);
		Assert.Equal("tournament_weekly", GlobalVariables.Player.tournament_id);
		Host.Click(menu.btnRefresh.gameObject);
		// After a refresh the item shows the one player who has joined.
		Assert.True(Host.RunUntil(() => weekly() != null && weekly().tournament.num_players == 1, 10));
		Host.Click(weekly().btnInfo.gameObject);
		Assert.True(Shown(Box_TournamentInfo.instance));
		// Players are shown as joined/needed, 1 of 2 here; a tournament without a fee shows the
		// free-entry text id.
		Assert.Equal("1/2", Box_TournamentInfo.instance.txtPlayers.Text);
		Assert.Equal("ID_FreeEntry", Box_TournamentInfo.instance.txtEntryFees.Text);
		Box_TournamentInfo.instance.Hide();

		// the other player joins; both play at the tables, whose round ends add their scores
		Assert.Equal(200, (int)Call(other, "POST", "/tournament/participate", ("tournament_id", "tournament_weekly"))["code"]);
		Assert.Equal(200, (int)Call(other, "POST", "/tournament/scores/add", ("tournament_id", "tournament_weekly"), ("scores_to_add", "300"), ("check_participate", "true"))["code"]);
		PR_Tournament.AddScores(GlobalVariables.Player.tournament_id, string.Empty, "mm", GlobalVariables.gameType.ToString(), 250, true, null);
		// The wait is for a total of 350 rather than the 250 added, and this is the score the
		// ranking below shows for this player.
		Assert.True(Host.RunUntil(() => server.LeaderboardScores["tournament_weekly"].Any(r => (double)r["score"] == 350), 10));

		Host.Click(menu.btnRefresh.gameObject);
		// The tournament starts once its second player has joined.
		Assert.True(Host.RunUntil(() => weekly() != null && weekly().tournament.started, 10));
		Host.Click(weekly().toggle.gameObject);
		// The rank text ends in "1/2": first of two players.
		Assert.True(Host.RunUntil(() => Rows(menu.parentItems).Count == 2 && menu.txtYourTank.Text.EndsWith("1/2"), 10));
		Assert.Equal(new[] { FbName + " 350", "Mya Mya 300" },
			Rows(menu.parentItems).OrderBy(r => r.rank).Select(r => r.txtName.Text + " " + r.txtScore.Text).ToArray());
		Assert.EndsWith(": 350", menu.txtYourScore.Text);

		// leaving asks first and can be cancelled; a refused leave shows the error, not the busy indicator
		Host.Click(menu.btnLeaveTournament.gameObject);
		Assert.True(Shown(UI_MessageBox.instance));
		Assert.Equal("ID_TournamentLeaveConfirm", UI_MessageBox.instance.txtMessage.Text);
		Host.Click(UI_MessageBox.instance.btnCancel.gameObject);
		Assert.False(Shown(UI_MessageBox.instance));
		// The tournament's id on the server is renamed, so the leave request names a tournament
		// the server no longer knows and comes back with "No such tournament"; the id is restored
		// right after.
		JObject weeklyOnServer = server.MenuEvents["tournaments"][0];
		weeklyOnServer["_id"] = "ended_weekly";
		Host.Click(menu.btnLeaveTournament.gameObject);
		Host.Click(UI_MessageBox.instance.btnOK.gameObject);
		Assert.True(Host.RunUntil(() => Shown(UI_MessageBox.instance), 10));
		Assert.Contains("No such tournament", UI_MessageBox.instance.txtMessage.Text);
		Assert.False(Shown(BusyIndicatorBox.instance));
		weeklyOnServer["_id"] = "tournament_weekly";
		UI_MessageBox.instance.Hide();
		Host.Click(menu.btnLeaveTournament.gameObject);
		// Until OK is clicked on the confirmation nothing reaches the server, so the player is
		// still in the tournament.
		Host.Run(0.5f);
		Assert.Equal("tournament_weekly", (string)me["tournament_id"]);
		Host.Click(UI_MessageBox.instance.btnOK.gameObject);
		// After the leave, the client's tournament_id is empty and the server's player list no
		// longer holds the player.
		Assert.True(Host.RunUntil(() => GlobalVariables.Player.tournament_id == string.Empty, 10));
		Assert.DoesNotContain((string)me["_id"], server.MenuEvents["tournaments"][0]["players"].Select(p => (string)p));
	}

	// The bank a dealer wins at a round's end gives him scores in the tournament he takes part in.
	[Fact]
	public void ABankWonAtTheTableShowsInThePlayersTournamentRanking()
	{
		JObject me = SignIn();
		// The player joins the weekly tournament on the server before the game starts.
		Assert.Equal(200, (int)Call(me, "POST", "/tournament/participate", ("tournament_id", "tournament_weekly"))["code"]);
		StartMenu();
		PhotonShanKoeMeeManager table = (PhotonShanKoeMeeManager)SitAtATable();
		// The RPC makes this player the table's dealer, which puts a bank into the room.
		table.photonView.RPC(PhotonEnums.RPC.ChangeDealerRPC, PhotonTargets.All, PhotonNetwork.player, PhotonNetwork.player, false);
		// The bank is ten minimum bets, and the room property must reach that value before the
		// round is played.
		int bank = (int)GlobalVariables.MinBetAmount * 10;
		Assert.True(Host.RunUntil(() => PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney) == bank, 10));
		Host.Run(8);
		// the round that ends the dealer's third warning
		PhotonUtility.SetRoomPropertiesArray(new[] { PhotonEnums.Room.WarningStarted, PhotonEnums.Room.WarningCount }, new object[] { true, 2 });
		table.MakeGameRoundFinished();
		// The table's round end is expected to post a score to the weekly tournament.
		Assert.True(Host.RunUntil(() => server.LeaderboardScores.ContainsKey("tournament_weekly"), 30));

		List<PR_TournamentScore> ranking = null;
		// The callback parses the response's data array into scores; its return value of 0 is not
		// used by the test.
		PR_Tournament.LoadLeaderboard("tournament_weekly", string.Empty, 0, 30, www => {
			ranking = PR_Resource.LoadJDataArray(www.text, out int code).Select(r => new PR_TournamentScore((JObject)r)).ToList();
			return 0;
		});
		Assert.True(Host.RunUntil(() => ranking != null, 10));
		// The score is bank * 5 / 1000 in integer arithmetic, which truncates; for example, a
		// minimum bet of 1000 gives a bank of 10000 and a score of 50.
		Assert.Equal(new[] { FbName + " " + bank * 5 / 1000 }, ranking.Select(r => r.player_name + " " + r.score).ToArray());
	}

	[Fact]
	public void TheOneTimeTournamentsFeeOpensTheShopWhenCoinsAreShortAndIsTakenOtherwise()
	{
		JObject me = SignIn();
		// The player joins the one-time tournament before the menu opens.
		Assert.Equal(200, (int)Call(me, "POST", "/tournament/participate", ("tournament_id", "tournament_onetime"))["code"]);
		// Index 1 of the tournaments list is the one-time tournament here; its fee is set to
		// 20000.
		server.MenuEvents["tournaments"][1]["coins_required"] = 20000;
		MyMainMenu main = StartMenu();
		main.SendMessage("onTournament");
		TournamentMenu menu = null;
		Func<TournamentItem> oneTime = () => UnityEngine.Object.FindObjectsOfType<TournamentItem>().FirstOrDefault(i => i.tournament.ID == "tournament_onetime");
		Assert.True(Host.RunUntil(() => (menu = Find<TournamentMenu>()) != null && oneTime() != null, 10));
		Host.Run(1.5f);
		Host.Click(oneTime().toggle.gameObject);
		// Selecting it shows Play and the fee amount.
		Assert.True(menu.btnPlay.gameObject.activeSelf);
		Assert.Equal("20000", menu.txtAmount.Text);
		// the info box shows the fee, not the player's 10000 coins
		Host.Click(oneTime().btnInfo.gameObject);
		Assert.Equal("20000 coins", Box_TournamentInfo.instance.txtEntryFees.Text);
		Box_TournamentInfo.instance.Hide();

		// 10000 coins for a fee of 20000
		Host.Click(menu.btnPlay.gameObject);
		Assert.True(Shown(UI_MessageBox.instance));
		Assert.Equal("ID_NotEnoughCreditsToEnter", UI_MessageBox.instance.txtMessage.Text);
		Host.Click(UI_MessageBox.instance.btnOK.gameObject);
		Assert.True(Shown(Box_Shop.instance));
		// Neither the server's credits nor playing_tournament change when the player is short of
		// coins.
		Assert.Equal(10000, (long)me["credits"]);
		Assert.Null(GlobalVariables.playing_tournament);

		// Both copies are raised, because the client's credits decide whether play can start and
		// the server's credits are the ones the fee is taken from.
		me["credits"] = 30000;
		GlobalVariables.Player.credits = 30000;
		Box_Shop.instance.Hide();
		Host.Click(menu.btnPlay.gameObject);
		Assert.True(Host.RunUntil(() => GlobalVariables.playing_tournament != null, 10));
		Assert.Equal("tournament_onetime", GlobalVariables.playing_tournament.ID);
		// 30000 minus the fee of 20000 leaves 10000 on the server, and starting the tournament
		// returns to the main menu.
		Assert.Equal(10000, (long)me["credits"]);
		Assert.True(Host.RunUntil(() => Find<MyMainMenu>() != null, 5));
	}

	[Fact]
	public void AHandQuestCountedAtTheTableIsClaimedOnceAndASecondClaimIsRefused()
	{
		JObject me = SignIn();
		StartMenu();
		SitAtATable();
		Avater seat = AvaterManager.instance.myAvater;
		// the round end of a hand won with two cards of a suit
		seat.Active = true;
		PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.Multiple, 2);
		Host.Run(0.5f);
		seat.ShowDealerStatus();
		Assert.Equal(1, DailyQuestManager.GetNumTimesCompleted("quest_shan_2x"));

		// Claiming adds 500 to the starting 10000 on both the server and the client, giving 10500.
		ClaimableItemManager.ClaimItem(DailyQuestType.shan_koe_mee_2x);
		Assert.True(Host.RunUntil(() => Shown(Box_ItemReceived.instance), 10));
		Assert.Equal("500", Box_ItemReceived.instance.txtAmount.Text);
		Assert.Equal(10500, (long)me["credits"]);
		Assert.Equal(10500, GlobalVariables.Player.credits);
		Box_ItemReceived.instance.Hide();

		// A second claim is refused with "Already claimed" and shows no reward box, and the
		// server's credits stay at 10500.
		ClaimableItemManager.ClaimItem(DailyQuestType.shan_koe_mee_2x);
		Assert.True(Host.RunUntil(() => Shown(UI_MessageBox.instance) && UI_MessageBox.instance.txtMessage.Text.Contains("Already claimed"), 10));
		Assert.False(Shown(Box_ItemReceived.instance));
		Assert.Equal(10500, (long)me["credits"]);
	}

	[Fact]
	public void QuestsAreFoundByTheirExactTypeAndClaimsByAnyCase()
	{
		// Two quests share the type poker_straight, and the third has the full house type in a
		// different letter case.
		GlobalVariables.dataArrayDailyQuests = new JArray(
			new JObject { { "_id", "q1" }, { "type", "poker_straight" } },
			new JObject { { "_id", "q2" }, { "type", "poker_straight" } },
			new JObject { { "_id", "q3" }, { "type", "Poker_Full_House" } });
		DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.poker_straight);
		DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.poker_full_house);
		// the last quest of a type counts; a type written in another case is not found
		Assert.Equal(0, DailyQuestManager.GetNumTimesCompleted("q1"));
		Assert.Equal(1, DailyQuestManager.GetNumTimesCompleted("q2"));
		Assert.Equal(0, DailyQuestManager.GetNumTimesCompleted("q3"));

		Assert.False(DailyQuestManager.HasClaimed("q2"));
		// A claim is kept per quest id, so marking q2 leaves q1 unclaimed; ResetDailyQuests clears
		// both claims and counts.
		DailyQuestManager.MarkDailyQuestAsClaimed("q2");
		Assert.True(DailyQuestManager.HasClaimed("q2"));
		Assert.False(DailyQuestManager.HasClaimed("q1"));
		DailyQuestManager.ResetDailyQuests();
		Assert.False(DailyQuestManager.HasClaimed("q2"));
		Assert.Equal(0, DailyQuestManager.GetNumTimesCompleted("q2"));

		// the claim takes the first item of the type in any case, and none sends nothing
		JObject me = SignIn();
		// The game is started without waiting, so ClaimableItemManager can send its request to the
		// server.
		Boot.Start();
		// Only the first item has a type in a different case, so a case-insensitive match that
		// takes the first hit gives 1000 coins: 10000 becomes 11000.
		GlobalVariables.dataArrayClaimableItems = new JArray(
			new JObject { { "_id", "claim_shan_auto" }, { "type", "SHAN_KOE_MEE_AUTO" } },
			new JObject { { "_id", "claim_shan_2x" }, { "type", "shan_koe_mee_auto" } });
		ClaimableItemManager.ClaimItem(DailyQuestType.shan_koe_mee_auto);
		Assert.True(Host.RunUntil(() => (long)me["credits"] != 10000, 10));
		Assert.Equal(11000, (long)me["credits"]);
		// No claimable item has the two-pairs type, so after a second of running the credits are
		// unchanged.
		ClaimableItemManager.ClaimItem(DailyQuestType.poker_two_pairs);
		Host.Run(1f);
		Assert.Equal(11000, (long)me["credits"]);
	}

	[Fact]
	public void TheBossFightShowsWithItsCountdownAndItsDetails()
	{
		SignIn();
		StartMenu();
		Box_BossFight.instance.Show();
		// The title comes from the server, so the test waits for it before reading the amounts.
		Assert.True(Host.RunUntil(() => Box_BossFight.instance.txtTitle.Text == "King of Shan", 10));
		Assert.Equal("100000", Box_BossFight.instance.txtAmount.Text);
		Assert.True(Box_BossFight.instance.objCoins.activeSelf);
		// three days to go (hours:minutes:seconds), a second less each second
		Func<int> secondsLeft = () => Box_BossFight.instance.txtTimeLeft.Text.Split(':').Select(int.Parse).Aggregate((a, b) => a * 60 + b);
		int left = secondsLeft();
		// 72 hours is 259200 seconds, and the check allows up to a minute already gone.
		Assert.InRange(left, 72 * 3600 - 60, 72 * 3600);
		// Two seconds of real time are slept before frames are run; the check allows 2 to 3
		// seconds less, not the 5 that Host.Run passes, so the countdown follows elapsed real
		// time.
		System.Threading.Thread.Sleep(2000);
		Host.Run(5f);
		Assert.InRange(left - secondsLeft(), 2, 3);

		// Details replaces the boss box, and onBack brings the boss box back with its title
		// reloaded.
		Host.Click(Box_BossFight.instance.btnDetails.gameObject);
		Assert.True(Shown(Box_BossFightDetails.instance));
		Assert.False(Shown(Box_BossFight.instance));
		Assert.Equal("1000000", Box_BossFightDetails.instance.txtBossMoney.Text);
		Assert.Equal("100000", Box_BossFightDetails.instance.txtAmountCanTake.Text);
		Assert.Equal("Take coins from the King's bank of one million", Box_BossFightDetails.instance.txtRewards.Text);
		Box_BossFightDetails.instance.SendMessage("onBack");
		Assert.True(Shown(Box_BossFight.instance));
		Assert.True(Host.RunUntil(() => Box_BossFight.instance.txtTitle.Text == "King of Shan", 10));
		// Fight opens the invites box, and backing out of it returns to the boss box.
		Host.Click(Box_BossFight.instance.btnFight.gameObject);
		Assert.True(Shown(Box_BossFightInvites.instance));
		Box_BossFightInvites.instance.SendMessage("onBack");
		Assert.True(Shown(Box_BossFight.instance));
		Assert.False(Shown(Box_BossFightInvites.instance));
	}

	[Fact]
	public void HelpAndRulesShowTheGamesRules()
	{
		SignIn();
		StartMenu();
		Box_ShowRules.instance.Show();
		// Texas Poker's rules show first, and the Koe Mee toggle is hidden.
		Assert.Equal("ID_Rules_TexasPoker", Box_ShowRules.instance.txtRules.Text);
		Assert.False(Box_ShowRules.instance.toggleKoeMee.gameObject.activeSelf);
		Host.Click(Box_ShowRules.instance.toggleTwentyOne.gameObject);
		Assert.Equal("ID_Rules_TwentyOne", Box_ShowRules.instance.txtRules.Text);
		Host.Click(Box_ShowRules.instance.toggleBuGyi.gameObject);
		Assert.Equal("ID_Rules_BuGyi", Box_ShowRules.instance.txtRules.Text);

		// Help shows a rule image only for Texas Poker; for Shan Koe Mee the image is hidden.
		GlobalVariables.gameType = GameType.TexasPoker;
		Box_Help.instance.Show();
		Assert.True(Box_Help.instance.imgRule.gameObject.activeSelf);
		Assert.Same(Box_Help.instance.ruleTexasPoker, Box_Help.instance.imgRule.sprite);
		GlobalVariables.gameType = GameType.ShanKoeMee;
		Box_Help.instance.Show();
		Assert.False(Box_Help.instance.imgRule.gameObject.activeSelf);

		// The details box shows the item's description.
		Box_HelpDetails.instance.Show(new PR_HelpItem(new JObject { { "title", "Shan" }, { "description", "8 or 9 with two cards wins at once" } }));
		Assert.Equal("8 or 9 with two cards wins at once", Box_HelpDetails.instance.txtDescription.Text);
	}

	[Fact]
	public void TheGamesListsLeaveOutTheInstalledGames()
	{
		SignIn();
		// The list of games played is set to all of the server's games before the menu starts.
		PR_Profile.GamesPlayed = new JArray(server.Games).ToString();
		StartMenu();
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<GameItem>().Length == 2, 5));
		Assert.Equal(new[] { "Chess", "Word Game" }, UnityEngine.Object.FindObjectsOfType<GameItem>().Select(i => i.txtTitle.Text).OrderBy(t => t).ToArray());
		// a dashboard refresh lists the games played since
		PR_Profile.GamesPlayed = new JArray(server.Games.Take(2)).ToString();
		// Refreshing the dashboard rebuilds the list from the new games-played value.
		PR_Events.FireDashboardRefresh(true);
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<GameItem>().Select(i => i.txtTitle.Text).SequenceEqual(new[] { "Chess" }), 5));

		// the dashboard's all-games and promoted-games tabs switched on
		Box_Dashboard.instance.Show();
		// The true argument finds the tabs even while they are inactive, so they can be shown
		// directly.
		DashboardBox[] tabs = { Box_Dashboard.instance.GetComponentInChildren<Box_AllGames>(true), Box_Dashboard.instance.GetComponentInChildren<Box_PromotedGames>(true) };
		foreach (DashboardBox tab in tabs)
			tab.Show();
		// The titles are sorted, so the comparison does not depend on the order of the scroller's
		// children.
		Func<Type, string[]> titles = type => tabs.First(t => t.GetType() == type).scroller.GetComponentsInChildren<GameItem>()
			.Select(i => i.txtTitle.Text).OrderBy(t => t).ToArray();
		Assert.True(Host.RunUntil(() => titles(typeof(Box_AllGames)).Length > 0 && titles(typeof(Box_PromotedGames)).Length > 0, 10));
		Assert.Equal(new[] { "Chess", "Word Game" }, titles(typeof(Box_AllGames)));
		Assert.Equal(new[] { "Chess" }, titles(typeof(Box_PromotedGames)));
	}

	[Fact]
	public void TheUnlockCodeGoesToTheNumberBySms()
	{
		List<string> log = LogOf(() =>
		{
			SignIn();
			StartMenu();
			// The box takes the code to send; after Send it hides, and the log shows the SMS app
			// opened for the number with a message that ends in two newlines and the code.
			Box_SendCode.instance.Show("KID-2024");
			Box_SendCode.instance.inputPhoneNum.text = "09123456";
			Host.Click(Box_SendCode.instance.btnSend.gameObject);
			Assert.False(Shown(Box_SendCode.instance));
		});
		Assert.Contains(log, l => l.StartsWith("Native: SMS app opened for 09123456") && l.EndsWith("\n\nKID-2024"));
	}

	[Fact]
	public void TheLoadingBoxShowsATipAndGoesWhenTheLoadIsDone()
	{
		SignIn();
		StartMenu();
		// Every sound clip is loaded, and each sits at the index of its SFXType value.
		Assert.All(GameResources.SFXs, clip => Assert.NotNull(clip));
		Assert.Equal("SFX_Won", GameResources.SFXs[(int)SFXType.SFX_Won].name);
		LoadingBox.instance.StartLoadLevelAsync();
		Assert.True(Shown(LoadingBox.instance));
		// The tip shown is one of the text ids 01 to 06.
		Assert.Matches("^ID_Tips0[1-6]$", LoadingBox.instance.txtTip.Text);
		// The box hides by itself once the load is done.
		Assert.True(Host.RunUntil(() => !Shown(LoadingBox.instance), 5));
	}

	[Fact]
	public void ADetectedCheatTakesThePlayerAtATableBackToTheMenu()
	{
		SignIn();
		StartMenu();
		SitAtATable();
		Assert.True(PhotonNetwork.inRoom);
		// Raising the detection directly sets the CheatDetector flag and shows its message box.
		CodeStage.AntiCheat.Detectors.SpeedHackDetector.Instance.OnCheatingDetected();
		Assert.True(Find<CheatDetector>().speedHackDetected);
		Assert.True(Shown(UI_MessageBox.instance));
		Assert.Equal("ID_CheatingDetected", UI_MessageBox.instance.txtTitle.Text);
		Host.Click(UI_MessageBox.instance.btnOK.gameObject);
		// OK leaves the room, destroys the table's manager and returns to the main menu.
		Assert.True(Host.RunUntil(() => !PhotonNetwork.inRoom && Find<PhotonNetworkManager>() == null && Find<MyMainMenu>() != null, 10));
	}

	[Fact]
	public void StoredNumbersAreSetAddedAndIncrementedInOneStore()
	{
		// The "Scores" array is read once before any write to it.
		BaseProfile.GetIntArrayIndex("Scores", 0);
		PR_Profile.IncrementIntValue("ShareCount", 2);
		// Increments add up: 2 + 3 = 5.
		PR_Profile.IncrementIntValue("ShareCount", 3);
		Assert.Equal(5, PR_Profile.ShareCount);
		BaseProfile.SetIntArrayValueWithIndex("Scores", 1, 7);
		// Setting index 1 to 7 twice leaves 7, adding 7 twice at index 2 gives 14, and index 0
		// stays 0.
		BaseProfile.SetIntArrayValueWithIndex("Scores", 1, 7);
		BaseProfile.AddToIntArrayValueWithIndex("Scores", 2, 7);
		BaseProfile.AddToIntArrayValueWithIndex("Scores", 2, 7);
		Assert.Equal(new[] { 0, 7, 14 }, PlayerPrefsX.GetIntArray("Scores").Take(3).ToArray());
	}

	[Fact]
	public void ALevelScorePostedOfflineIsKeptAndSentAtTheNextAuthorisation()
	{
		JObject me = SignIn();
		StartMenu();
		// The port is kept, so the server can come back at the same Url that GAME_SERVER_URL
		// names.
		int port = server.Port;
		server.Stop();
		// With the server stopped the score cannot be sent, so the profile is marked NeedSync and
		// the score is written to the level cache file.
		PR_LevelScore.UpdateScores(120, 3);
		Assert.True(Host.RunUntil(() => PlayerProfile.NeedSync, 10));
		Assert.Contains("\"cache_type\":\"level_scores\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "level-caches.data")));

		// the next start: the stored session is authorised and the kept score goes out
		server.Start(port);
		// A new start is simulated: Photon disconnects, the host resets and both flags are
		// cleared, so StartMenu's wait cannot be satisfied by the earlier state.
		PhotonNetwork.Disconnect();
		Host.Reset();
		GlobalVariables.bAuthorised = false;
		GlobalVariables.bUpdatedChecked = false;
		StartMenu();
		Assert.True(Host.RunUntil(() => server.LevelScores.Any(r => (string)r["player_id"] == (string)me["_id"]), 10));
		// The first level score is expected to be the one kept offline, with its score of 120 and
		// level index of 3.
		Assert.Equal(120, (double)server.LevelScores[0]["score"]);
		Assert.Equal(3, (long)server.LevelScores[0]["level_index"]);
	}
}
