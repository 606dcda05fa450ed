// The main menu's jobs through MyMainMenu and the game's own classes, against the GameServer and PhotonServer
// stand-ins hosted here: the signed-in start (application check, rank, daily quests, Photon), the routing of its
// buttons, back and quit, resuming, the bottom tab boxes, the monthly login bonus and the gift-points leaderboard.
using System;
using System.Collections.Generic;
using System.Globalization;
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

public class MainMenuTests : IDisposable
{
	const string FbId = "5151", FbName = "Ko Ko";
	readonly GameServer server = new GameServer();
	readonly PhotonServer.Server photon = new PhotonServer.Server(0) { Quiet = true }.Start();
	readonly string prefs = Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid().ToString("N"));

	public MainMenuTests()
	{
		Host.Reset();
		Directory.CreateDirectory(prefs);
		Environment.SetEnvironmentVariable("PREFS_DIR", prefs);
		Environment.SetEnvironmentVariable("FB_TEST_USER_ID", FbId);
		Environment.SetEnvironmentVariable("FB_TEST_USER_NAME", FbName);
		int port = FreePort();
		server.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
		PlayerPrefs.DeleteAll();
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.User = null;
		GlobalVariables.bUpdatedChecked = false;
	}

	public void Dispose()
	{
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		server.Stop();
		photon.Stop();
		try { Directory.Delete(prefs, true); } catch (IOException) { }
	}

	// a box or menu that is up
	// a player signed in on this device earlier (the session stored), with some custom_data
	JObject SignIn(JObject customData = null)
	{
		Request request = new Request { Method = "POST", Path = "/user/login_facebook" };
		request.Params["fb_id"] = FbId;
		request.Params["fb_token"] = "token";
		request.Params["name"] = FbName;
		JObject data = (JObject)server.Handle(request)["data"];
		if (customData != null)
			server.Players[(string)data["player"]["_id"]]["custom_data"] = customData;
		PlayerProfile.LifeStartTime = DateTime.UtcNow.ToString("o");
		PR_Profile.AccessToken = (string)data["access_token"];
		PR_Profile.User = data["user"].ToString();
		PR_Profile.Player = server.Players[(string)data["player"]["_id"]].ToString();
		return data;
	}

	// the start up to the main menu, its application check done and Photon connected
	MyMainMenu StartMenu()
	{
		Boot.Start();
		Assert.True(Host.RunUntil(() => Find<MyMainMenu>() != null && GlobalVariables.bUpdatedChecked && PhotonNetwork.connected, 30));
		Assert.True(Host.RunUntil(() => Shown(Find<MyMainMenu>()), 5));
		return Find<MyMainMenu>();
	}

	// the main menu up again after a screen took it down
	MyMainMenu Menu()
	{
		Host.Step();
		if (Find<MyMainMenu>() == null)
			MainMenuManager.instance.CreateBox(MenuType.MainMenu);
		Assert.True(Host.RunUntil(() => Find<MyMainMenu>() != null && Shown(Find<MyMainMenu>()), 5));
		return Find<MyMainMenu>();
	}

	static string EndOfToday()
	{
		return DateTime.Now.Date.AddHours(23).AddMinutes(59).ToString(CultureInfo.InvariantCulture);
	}

	[Fact]
	public void SignedInStartChecksTheApplicationAndConnects()
	{
		SignIn();
		MyMainMenu menu = StartMenu();
		JObject app = server.Application;
		Assert.Equal((string)app["app_id"] + app["app_key"] + app["app_secret"] + PR_Config.SecretCode + "#@", PR_Profile.AppSecret);
		Assert.Equal((string)app["app_id"], MyConfigurationsManager.instance.application.app_id);
		Assert.False(Shown(Box_Download.instance));
		Assert.True(Shown(Box_TermsAndConditions.instance));
		Assert.True(Shown(Box_DailyLoginBonus.instance));
		Assert.Equal(EndOfToday(), PR_Profile.LastDailyQuestEndTime);
		Assert.True(Host.RunUntil(() => MyConfigurationsManager.instance.Commisions == 0.05f, 5));
		Assert.Equal(FbName, PhotonNetwork.player.NickName);
	}

	[Fact]
	public void ConnectingRefundsTheBankOfAnAbandonedRoom()
	{
		string playerId = (string)SignIn()["player"]["_id"];
		long credits = (long)server.Players[playerId]["credits"];
		server.MultiplayerRooms["room7"] = new JObject { { "room_id", "room7" }, { "player_id", playerId },
			{ "bank_money", 1000 }, { "is_coins", true }, { "refunded", false } };
		PR_Profile.CurRoomID = "room7";
		StartMenu();
		Assert.True(Host.RunUntil(() => PR_Profile.CurRoomID == string.Empty, 10));
		Assert.Equal(credits + 500, (long)server.Players[playerId]["credits"]);
	}

	[Fact]
	public void ANewerBuildOnTheServerIsOffered()
	{
		server.Application["bundle_code"] = 99;
		SignIn();
		StartMenu();
		Assert.True(Shown(Box_Download.instance));
	}

	[Fact]
	public void RankFrom97PointsIsIcon2Rank19With2Stars()
	{
		SignIn(new JObject { { "rank_points", 97 } });
		MyMainMenu menu = StartMenu();
		Assert.Same(menu.ranks[2], menu.imgIconRank.sprite);
		Assert.Equal(((RankType)19).ToString(), menu.txtRank.Text);
		Assert.Equal(new[] { Vector3.one, Vector3.one, Vector3.zero, Vector3.zero, Vector3.zero },
			menu.objStars.Take(5).Select(s => s.localScale).ToArray());
	}

	[Fact]
	public void RankPointsPastTheLastIconKeepTheLastIcon()
	{
		SignIn(new JObject { { "rank_points", 5000 } });
		MyMainMenu menu = StartMenu();
		Assert.Same(menu.ranks[menu.ranks.Length - 1], menu.imgIconRank.sprite);
	}

	[Fact]
	public void DailyQuestsResetWhenTheStoredWindowEndedOnAnEarlierDay()
	{
		SignIn();
		PR_Profile.LastDailyQuestEndTime = DateTime.Now.Date.AddDays(-1).AddHours(23).AddMinutes(59).ToString(CultureInfo.InvariantCulture);
		PR_Profile.DailyQuestCompletions = "{\"q1\":2}";
		StartMenu();
		Assert.Equal(string.Empty, PR_Profile.DailyQuestCompletions);
		Assert.Equal(EndOfToday(), PR_Profile.LastDailyQuestEndTime);
	}

	[Fact]
	public void DailyQuestsAreNotResetOnASecondStartTheSameDay()
	{
		SignIn();
		StartMenu();
		Assert.Equal(EndOfToday(), PR_Profile.LastDailyQuestEndTime);
		DailyQuestManager.AddCompletionToDailyQuest("q1");
		// a new start, in another language and region: the process's statics begin again, the device's prefs stay
		PhotonNetwork.Disconnect();
		Host.Reset();
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.User = null;
		GlobalVariables.bUpdatedChecked = false;
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			StartMenu();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		Assert.Equal(1, DailyQuestManager.GetNumTimesCompleted("q1"));
	}

	[Fact]
	public void EachWiredBoxButtonOpensItsBox()
	{
		SignIn();
		StartMenu();
		Host.Click(Menu().btnCoins.gameObject);
		Assert.True(Shown(Box_Shop.instance));
		Host.Click(Menu().btnSettings.gameObject);
		Assert.True(Shown(SettingsBox.instance));
		Host.Click(Menu().btnHelp.gameObject);
		Assert.True(Shown(Box_CustomerService.instance));
		Host.Click(Menu().btnFreeCoins.gameObject);
		Assert.True(Shown(Box_EarnFreeCoins.instance));
		Host.Click(Menu().btnRewards.gameObject);
		Assert.True(Shown(Box_ExploreChests.instance));
		Host.Click(Menu().btnMyProfile.gameObject);
		Assert.True(Shown(Box_MyProfileExtended.instance));
		Host.Click(Menu().btnMoreGames.gameObject);
		Assert.True(Shown(Box_MoreGames.instance));
	}

	[Fact]
	public void BackButtonsRunTheirBoxesOnBackOnce()
	{
		List<string> log = LogOf(() =>
		{
			SignIn();
			StartMenu();
			// Box_EarnFreeCoins overrides Started without the base's; Box_MyProfile, the profile's base, calls it
			Host.Click(Menu().btnFreeCoins.gameObject);
			Host.Click(Box_EarnFreeCoins.instance.btnBack.gameObject);
			Assert.False(Shown(Box_EarnFreeCoins.instance));
			Host.Click(Menu().btnMyProfile.gameObject);
			Host.Click(Box_MyProfileExtended.instance.btnBack.gameObject);
			Assert.False(Shown(Box_MyProfileExtended.instance));
			Assert.NotNull(Find<MyMainMenu>());
		});
		Assert.Equal(3, log.Count(l => l.StartsWith("Menu coming up: MainMenu")));
	}

	[Fact]
	public void MyProfileShowsThePlayerAndRefreshesFromTheServer()
	{
		JObject stored = server.Players[(string)SignIn()["player"]["_id"]];
		StartMenu();
		Host.Click(Menu().btnMyProfile.gameObject);
		Box_MyProfileExtended profile = Box_MyProfileExtended.instance;
		Assert.Equal(FbName, profile.txtName.Text);
		Assert.Equal("10K", profile.txtCoins.Text);
		Assert.Equal("10", profile.txtGems.Text);
		stored["credits"] = 2500;
		Host.Click(profile.btnRefresh.gameObject);
		Assert.True(Host.RunUntil(() => profile.txtCoins.Text == "2.5K", 10));
	}

	[Fact]
	public void BackToAScreenHeldAsABoxBringsThatBoxUp()
	{
		SignIn();
		StartMenu();
		Box_HelpDetails.instance.Show(new PR_HelpItem(new JObject { { "title", "Shan" }, { "description", "8 or 9 wins" } }));
		Host.Click(Box_HelpDetails.instance.btnBack.gameObject);
		Host.Step();
		Assert.True(Shown(Box_Help.instance));
		Assert.Null(Find<MyMainMenu>());
		GlobalVariables.lastMenu = MenuType.DashboardMenu;
		Box_Chat.instance.Show();
		Host.Click(Box_Chat.instance.btnBack.gameObject);
		Assert.True(Shown(Box_Dashboard.instance));
	}

	[Fact]
	public void RoomButtonsOpenTheirMenus()
	{
		SignIn();
		StartMenu();
		Host.Click(Menu().btnPrivateRooms.gameObject);
		Assert.True(Host.RunUntil(() => Find<Menu_PrivateRooms>() != null, 5));
		Host.Click(Menu().btnSocialRooms.gameObject);
		Assert.True(Host.RunUntil(() => Find<Menu>()?.GetType().Name == "Menu_SocialRooms", 5));
	}

	[Fact]
	public void TournamentsButtonOpensTheLeaderboards()
	{
		SignIn();
		StartMenu();
		Host.Click(Menu().btnTournaments.gameObject);
		Assert.True(Host.RunUntil(() => Find<Menu>()?.GetType().Name == "LeaderboardsMenu", 5));
	}

	[Fact]
	public void GamesLeadToGameSelectionOnceConnected()
	{
		SignIn();
		StartMenu();
		Host.Click(Menu().btnTexasPoker.gameObject);
		Assert.Equal(GameType.TexasPoker, GlobalVariables.gameType);
		Assert.True(Host.RunUntil(() => Find<GameSelectionMenu>() != null, 5));
		Host.Click(Menu().btnTwentyOne.gameObject);
		Assert.Equal(GameType.Blackjack, GlobalVariables.gameType);
		Host.Click(Menu().btnBuuGyi.gameObject);
		Assert.Equal(GameType.BuuGyi, GlobalVariables.gameType);
	}

	[Fact]
	public void BackAsksToQuitAndOKQuits()
	{
		SignIn();
		MyMainMenu menu = StartMenu();
		menu.SendMessage("onBack");
		Assert.True(Shown(UI_MessageBox.instance));
		Host.Click(UI_MessageBox.instance.btnOK.gameObject);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void ResumingReconnectsToPhoton()
	{
		SignIn();
		StartMenu();
		// the menu reconnects where a table manager is in place (a game was picked)
		PhotonRoomInfoManager.instance.InitialiseCardGameScripts();
		PhotonNetwork.Disconnect();
		Assert.True(Host.RunUntil(() => !PhotonNetwork.connected, 5));
		Host.Pause(false);
		Assert.True(Host.RunUntil(() => PhotonNetwork.connected, 20));
	}

	[Fact]
	public void ChangingTabClosesTheOpenTabBox()
	{
		SignIn();
		StartMenu();
		Host.Click(Menu().btnGems.gameObject);
		Assert.True(Shown(Box_Shop.instance));
		Box_BottomBar.instance.GoBackToMain();
		Host.Run(0.1f);
		Assert.False(Shown(Box_Shop.instance));
	}

	[Fact]
	public void MonthlyLoginBonusGivesTheDaysCoinsShownOnThePlayerBar()
	{
		JObject player = (JObject)SignIn()["player"];
		StartMenu();
		Assert.True(Shown(Box_DailyLoginBonus.instance));
		long credits = (long)server.Players[(string)player["_id"]]["credits"];
		Host.Click(Box_DailyLoginBonus.instance.btnClaimBonus.gameObject);
		JObject stored = server.Players[(string)player["_id"]];
		Assert.True(Host.RunUntil(() => (int?)stored["custom_data"]["bonus_day_index"] == 1, 10));
		Assert.Equal(credits + 100, (long)stored["credits"]);
		Assert.False(Shown(Box_DailyLoginBonus.instance));
		// the main menu's player bar follows the player's credits
		Assert.Equal((credits + 100).ToString(), PlayerInfoSetter.instance.txtCoins.Text);
	}

	[Fact]
	public void LeaderboardListsPlayersByGiftPoints()
	{
		SignIn(new JObject { { "gift_points", 5 } });
		foreach (var (name, points) in new[] { ("Mya", 40), ("Hla", 90) })
			server.Players[name] = new JObject { { "_id", name }, { "user_id", "u" + name }, { "name", name },
				{ "custom_data", new JObject { { "gift_points", points } } } };
		StartMenu();
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<LeaderboardItem>().Length == 3, 10));
		Assert.Equal(new[] { "Hla", "Mya", FbName },
			UnityEngine.Object.FindObjectsOfType<LeaderboardItem>().OrderBy(i => i.rank).Select(i => i.player.name).ToArray());
	}
}
