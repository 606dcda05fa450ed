// The lobby: from the main menu's game buttons to a seat at a table (game selection, stakes, quick join), private
// rooms, friends' rooms, playing with friends and invitations. The web and realtime server stand-ins run in this
// process; the player is the client in this process (statics are per client, so one at a time); a bot or a
// friend's client is a child process of the start program; a client that only has to be online or hold a room is
// a raw protocol peer of the realtime server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using GameWebServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static TestUi;

public class LobbyTests : IDisposable
{
	readonly PhotonServer.Server photon = new PhotonServer.Server(0) { Quiet = true }.Start();
	readonly GameServer web = new GameServer();
	readonly string dir = Path.Combine(Path.GetTempPath(), "lobbytests-" + Guid.NewGuid().ToString("N"));
	readonly List<IDisposable> others = new List<IDisposable>();

	public LobbyTests()
	{
		int webPort = FreePort();
		web.Start(webPort);
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", web.Url);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
	}

	public void Dispose()
	{
		foreach (IDisposable other in others)
			other.Dispose();
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		photon.Stop();
		web.Stop();
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}

	// An account on the web server stand-in as its first sign-in makes it; its player record, which a test
	// may change before the client signs in.
	JObject Account(string name, long credits = 10000, long exp = 0)
	{
		Request request = new Request { Method = "POST", Path = "/user/login_facebook" };
		request.Params["fb_id"] = "fb_" + name;
		request.Params["fb_token"] = "token";
		request.Params["name"] = name;
		JObject player = web.Players[(string)web.Handle(request)["data"]["player"]["_id"]];
		player["credits"] = credits;
		player["exp"] = exp;
		return player;
	}

	void MakeFriends(JObject player, JObject friend)
	{
		((JArray)web.Users[(string)player["user_id"]]["friends_list"]).Add((string)friend["user_id"]);
	}

	// The client in this process, signed in (its account's first sign-in on this device) and in the Photon lobby.
	MyMainMenu StartPlayer(string name)
	{
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		Environment.SetEnvironmentVariable("PREFS_DIR", Path.Combine(dir, name));
		Environment.SetEnvironmentVariable("FB_TEST_USER_ID", "fb_" + name);
		Environment.SetEnvironmentVariable("FB_TEST_USER_NAME", name);
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.User = null;
		GlobalVariables.bUpdatedChecked = false;
		GlobalVariables.MinBetAmount = 0;
		Boot.Start();
		Assert.True(Host.RunUntil(() => Find<MyMainMenu>() != null && GlobalVariables.bUpdatedChecked && PhotonNetwork.insideLobby, 30));
		Assert.True(Host.RunUntil(() => Shown(Find<MyMainMenu>()), 5));
		return Find<MyMainMenu>();
	}

	// a box or menu that is up
	static bool Interactable(UI_Button button)
	{
		return (bool)typeof(UI_Button).GetField("bInteractable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(button);
	}

	// the warning up, by its message
	static string Warning()
	{
		return Shown(UI_MessageBox.instance) ? UI_MessageBox.instance.txtMessage.Text : null;
	}

	// Game selection: the player taps the game's LevelSelectionButton once its unlock check is done.
	LevelSelectionButton TapGame(GameType game)
	{
		Assert.True(Host.RunUntil(() => Find<GameSelectionMenu>() != null, 5));
		Host.Run(0.6f);
		LevelSelectionButton button = UnityEngine.Object.FindObjectsOfType<LevelSelectionButton>().Single(b => b.gameType == game);
		Host.Click(button.btnPlay.gameObject);
		return button;
	}

	// A stake button of Box_ChooseDifficulty (its amount as the start's scene gives it) with these other values.
	static BetAmountButton Stake(int i, int levelRequired = 0, bool bVIPRequired = false, EnvironmentType environment = EnvironmentType.Public)
	{
		BetAmountButton button = Box_ChooseDifficulty.Instance.betAmountButtons[i];
		button.levelRequired = levelRequired;
		button.bVIPRequired = bVIPRequired;
		button.environmentType = environment;
		return button;
	}

	static PhotonNetworkManager Table()
	{
		return Find<PhotonNetworkManager>();
	}

	// seated at a table of this many players with the table HUD up
	static bool AtTable(int players)
	{
		return PhotonNetwork.inRoom && Find<InGameHUDMenu>() != null && Table() != null && Table().GetNumPlayers() == players;
	}

	static bool Wait(Func<bool> done, int seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds)
				return false;
			System.Threading.Thread.Sleep(100);
		}
		return true;
	}

	// A client of its own process (the start program), a bot or a player, its log read line by line.
	class Client : IDisposable
	{
		readonly Process process;
		readonly List<string> lines = new List<string>();

		public Client(string name, string prefsDir, string controller, string game = "", int stake = 0)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\"")
			{
				RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			};
			info.Environment["CONTROLLER_TYPE"] = controller;
			info.Environment["BOT_GAME"] = game;
			info.Environment["BOT_STAKE"] = stake.ToString();
			info.Environment["PREFS_DIR"] = Path.Combine(prefsDir, name);
			info.Environment["FB_TEST_USER_ID"] = "fb_" + name;
			info.Environment["FB_TEST_USER_NAME"] = name;
			info.Environment["RUN_SECONDS"] = "120";
			process = Process.Start(info);
			process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
			process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
		}

		public string Line(string start)
		{
			lock (lines)
				return lines.LastOrDefault(l => l.StartsWith(start));
		}

		public string Log()
		{
			lock (lines)
				return string.Join("\n", lines);
		}

		public void Dispose()
		{
			try { if (!process.HasExited) process.Kill(true); } catch (Exception) { }
			process.Dispose();
		}
	}

	// A raw protocol peer of the realtime server stand-in: another client that only has to be there.
	class Peer : IDisposable
	{
		readonly TcpClient tcp;
		readonly StreamReader reader;
		readonly StreamWriter writer;

		public Peer(int port, string userId)
		{
			tcp = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 };
			reader = new StreamReader(tcp.GetStream());
			writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
			Send(new JsonObject { ["op"] = "hello", ["userId"] = userId, ["nick"] = userId });
			WaitFor("welcome");
		}

		public void Send(JsonObject op)
		{
			writer.WriteLine(op.ToJsonString());
		}

		public JsonObject WaitFor(string ev)
		{
			while (true)
			{
				JsonObject m = (JsonObject)JsonNode.Parse(reader.ReadLine());
				if ((string)m["ev"] == ev)
					return m;
			}
		}

		public void Dispose()
		{
			tcp.Dispose();
		}
	}

	[Fact]
	public void TwentyOneBlackjackAndAStakeSeatThePlayerAtTheBotsTableOfThatStake()
	{
		Account("bot1");
		Client bot = new Client("bot1", dir, "Bot", "Blackjack", 100);
		others.Add(bot);
		Assert.True(Wait(() => bot.Line("Seats in room") != null, 60), bot.Log());
		string room = photon.RoomNames.Single();

		Account("player1");
		MyMainMenu menu = StartPlayer("player1");
		Host.Click(menu.btnTwentyOne.gameObject);
		TapGame(GameType.Blackjack);
		Assert.True(Shown(Box_ChooseDifficulty.Instance));
		Assert.Equal("ID_Blackjack", Box_ChooseDifficulty.Instance.txtTitle.Text);
		Host.Click(Box_ChooseDifficulty.Instance.betAmountButtons[0].btnPlay.gameObject);

		Assert.True(Host.RunUntil(() => AtTable(2), 20));
		Assert.Equal(room, PhotonNetwork.room.Name);
		Assert.Equal(100, PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.MinimumBet));
		Assert.Equal("Blackjack", PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.GameType));
		Assert.IsType<PhotonBlackjackManager>(Table());
		Assert.False(Shown(Box_ChooseDifficulty.Instance));
		Assert.True(Wait(() => bot.Line("Seats in room " + room + " (2)") != null, 20), bot.Log());
	}

	[Fact]
	public void APlayerWith500CoinsGetsTheWarningForAStakeHeCannotAffordAndStaysInTheLobby()
	{
		web.Configuration["unlocked_games"] = new JArray("ShanKoeMee", "Blackjack", "Roulette");
		Account("player2", credits: 500);
		MyMainMenu menu = StartPlayer("player2");
		Stake(2, bVIPRequired: true);
		Host.Click(menu.btnTwentyOne.gameObject);
		TapGame(GameType.Blackjack);
		Host.Click(Box_ChooseDifficulty.Instance.betAmountButtons[1].btnPlay.gameObject);
		Assert.Equal("ID_NoteCredits", Warning());
		Host.Run(2);
		Assert.False(PhotonNetwork.inRoom);
		Assert.True(PhotonNetwork.insideLobby);
		Assert.True(Shown(Box_ChooseDifficulty.Instance));
		Assert.Null(Table());

		// a VIP table warns a player who is not VIP, whatever his credits
		UI_MessageBox.instance.Hide();
		Host.Click(Box_ChooseDifficulty.Instance.betAmountButtons[2].btnPlay.gameObject);
		Assert.Equal("ID_VIPRequredMessage", Warning());
		Host.Click(UI_MessageBox.instance.btnOK.gameObject);
		Assert.True(Shown(Box_Special.instance));

		// Roulette and the slot machine need 1,000 coins
		UI_MessageBox.instance.Hide();
		MainMenuManager.instance.CreateBox(MenuType.GameSelectionMenu);
		TapGame(GameType.Roulette);
		Assert.Equal("ID_NotEnoughCreditsToEnter", Warning());
		Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void StakesAskMinimumBetTimesHandsAndABankRoomTwentyBanks()
	{
		Account("player3", credits: 300);
		StartPlayer("player3");
		// minimum bet: the stake × 5, or the stake for Show, Texas and Show all-in; hands: 3, or 15 for those. A stake
		// of 20 asks exactly the player's 300 coins (minimum bet × hands), one of 50 more.
		var rules = new[] { (GameType.ShanKoeMee, 100), (GameType.Blackjack, 100), (GameType.KoeMee, 100), (GameType.BuuGyi, 100),
			(GameType.Show, 20), (GameType.TexasPoker, 20), (GameType.Show_AllIns, 20) };
		foreach (var (game, minBet) in rules)
		{
			GlobalVariables.gameType = game;
			BetAmountButton affordable = Stake(0, environment: EnvironmentType.Private);
			BetAmountButton tooHigh = Stake(1, environment: EnvironmentType.Private);
			Box_ChooseDifficulty.Instance.Show(null);
			Assert.Equal(minBet.ToString(), affordable.txtMinimumBet.Text);
			Host.Click(tooHigh.btnPlay.gameObject);
			Assert.Equal("ID_NoteCredits", Warning());
			UI_MessageBox.instance.Hide();
			GlobalVariables.MinBetAmount = 0;
			Host.Click(affordable.btnPlay.gameObject);
			Assert.Null(Warning());
			Assert.Equal(minBet, GlobalVariables.MinBetAmount);
			Assert.True(Host.RunUntil(() => Find<JoinRoomsMenu>() != null, 5), game.ToString());
		}

		// a bank room needs 20 times its bank: 1,000 of bank with 300 coins is refused
		MainMenuManager.instance.CreateBox(MenuType.PrivateRoomsMenu);
		Assert.True(Host.RunUntil(() => Find<Menu_PrivateRooms>() != null, 5));
		Host.Run(0.5f);
		Host.Click(Find<Menu_PrivateRooms>().btnCreate.gameObject);
		Box_CreateNewPrivateRoom box = Box_CreateNewPrivateRoom.instance;
		Assert.True(Shown(box));
		Host.Click(box.btnCreateRoom.gameObject);
		Assert.Equal("ID_NotEnoughCredits", Warning());
		Host.Run(1);
		Assert.False(PhotonNetwork.inRoom);
	}

	[Fact]
	public void GamesAndStakesOpenByLevelAndUnlockedGames()
	{
		web.Configuration["unlocked_games"] = new JArray("ShanKoeMee", "Blackjack", "KoeMee", "Slot");
		Account("player4", exp: 300);
		MyMainMenu menu = StartPlayer("player4");
		Assert.Equal(2, GlobalVariables.Player.GetLevelIndex());
		Host.Click(menu.btnTwentyOne.gameObject);
		Assert.True(Host.RunUntil(() => Find<GameSelectionMenu>() != null, 5));
		Host.Run(0.6f);
		Dictionary<GameType, LevelSelectionButton> games = UnityEngine.Object.FindObjectsOfType<LevelSelectionButton>().ToDictionary(b => b.gameType);
		Assert.True(Interactable(games[GameType.ShanKoeMee].btnPlay));
		Assert.True(Interactable(games[GameType.KoeMee].btnPlay));
		Assert.False(Interactable(games[GameType.BuuGyi].btnPlay));
		Assert.False(Interactable(games[GameType.TexasPoker].btnPlay));

		// a game above the player's level: the warning, whose OK opens Box_Special
		games[GameType.Blackjack].minimumPlayerLevel = 3;
		Host.Click(games[GameType.Blackjack].btnPlay.gameObject);
		Assert.Equal("ID_ExpNeeded", Warning());
		Assert.False(Shown(Box_ChooseDifficulty.Instance));
		Host.Click(UI_MessageBox.instance.btnOK.gameObject);
		Assert.True(Shown(Box_Special.instance));

		// stakes: open up to the player's level, locked above it
		BetAmountButton open = Stake(0, levelRequired: 2, environment: EnvironmentType.Private);
		BetAmountButton locked = Stake(1, levelRequired: 3, environment: EnvironmentType.Private);
		games[GameType.Blackjack].minimumPlayerLevel = 2;
		Host.Click(games[GameType.Blackjack].btnPlay.gameObject);
		Assert.True(Shown(Box_ChooseDifficulty.Instance));
		Assert.False(open.objLocked.activeSelf);
		Assert.True(locked.objLocked.activeSelf);
		Assert.Equal("300/600", locked.txtPoints.Text);
		Host.Click(locked.btnPlay.gameObject);
		Assert.Equal(0, GlobalVariables.MinBetAmount);
		Host.Click(open.btnPlay.gameObject);
		Assert.Equal(100, GlobalVariables.MinBetAmount);

		// the slot machine, unlocked and with 1,000 coins, is its own scene
		MainMenuManager.instance.CreateBox(MenuType.GameSelectionMenu);
		TapGame(GameType.Slot);
		Assert.True(Host.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game_Slot", 5));
	}

	[Fact]
	public void APrivateBankRoomCreatedInTheBoxIsJoinedFromAnotherClientsPrivateRooms()
	{
		Account("host1", credits: 20000);
		MyMainMenu menu = StartPlayer("host1");
		Host.Click(menu.btnPrivateRooms.gameObject);
		Assert.True(Host.RunUntil(() => Find<Menu_PrivateRooms>() != null, 5));
		Host.Run(0.5f);
		Host.Click(Find<Menu_PrivateRooms>().btnCreate.gameObject);
		Box_CreateNewPrivateRoom box = Box_CreateNewPrivateRoom.instance;
		Host.Click(box.toggleTwentyOne.gameObject);
		box.inputFieldPassword.text = "secret1";
		Host.Click(box.btnCreateRoom.gameObject);
		Assert.True(Host.RunUntil(() => AtTable(1), 10));
		string room = PhotonNetwork.room.Name;
		Assert.StartsWith("Blackjack_", room);
		Assert.Equal(1000, PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.MinimumBet));

		// another client keeps the room while its host's device goes over to a second player
		Peer keeper = new Peer(photon.Port, "keeper");
		others.Add(keeper);
		keeper.Send(new JsonObject { ["op"] = "join", ["room"] = room });
		keeper.WaitFor("joined");
		Account("guest1");
		menu = StartPlayer("guest1");
		Host.Click(menu.btnPrivateRooms.gameObject);
		Assert.True(Host.RunUntil(() => Find<Menu_PrivateRooms>() != null, 5));
		Host.Run(0.5f);
		Menu_PrivateRooms rooms = Find<Menu_PrivateRooms>();
		RoomSelectionButton listed = UnityEngine.Object.FindObjectsOfType<RoomSelectionButton>().Single(b => b.RoomName == room);
		Assert.Same(rooms.parentPrivateRooms, listed.transform.parent);
		Assert.True(rooms.objNoRooms.activeSelf);
		// the lobby lists the room without its password, which the players in the room have
		Assert.False(PhotonNetwork.GetRoomList().Single(r => r.Name == room).CustomProperties.ContainsKey(PhotonEnums.Room.Password));
		Host.Click(listed.btnJoin.gameObject);
		Assert.True(Host.RunUntil(() => AtTable(1) && PhotonNetwork.room.PlayerCount == 2, 10));
		Assert.Equal(room, PhotonNetwork.room.Name);
		Assert.Equal(GameType.Blackjack, GlobalVariables.gameType);
		Assert.Equal("secret1", PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.Password));
	}

	[Fact]
	public void ARoomMadeInJoinRoomsIsOfItsGameAndTheLobbyListsItWithoutItsPassword()
	{
		Account("host8");
		StartPlayer("host8");
		GlobalVariables.gameType = GameType.DiceInternational;
		MainMenuManager.instance.CreateMenu(MenuType.JoinRoomsMenu);
		Host.Run(0.5f);
		JoinRoomsMenu menu = Find<JoinRoomsMenu>();
		menu.inputRoomName.text = "dice 8";
		menu.inputPassword.text = menu.inputPasswordConfirm.text = "secret8";
		Host.Click(menu.btnCreateNewRoom.gameObject);
		Assert.True(Host.RunUntil(() => PhotonNetwork.inRoom, 10));
		Assert.Equal(PhotonEnums.GameType.DiceInternational, PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.GameType));

		Peer other = new Peer(photon.Port, "other8");
		others.Add(other);
		other.Send(new JsonObject { ["op"] = "joinLobby" });
		string listed = other.WaitFor("rooms")["list"].ToJsonString();
		Assert.Contains("dice 8", listed);
		Assert.DoesNotContain("secret8", listed);
		other.Send(new JsonObject { ["op"] = "join", ["room"] = "dice 8" });
		Assert.Contains("secret8", other.WaitFor("joined")["room"]["props"].ToJsonString());
	}

	[Fact]
	public void AnOnlineFriendsRoomIsListedAndJoined()
	{
		JObject player = Account("player5");
		JObject friend = Account("friend5");
		MakeFriends(player, friend);
		Peer friendClient = new Peer(photon.Port, (string)friend["user_id"]);
		others.Add(friendClient);
		friendClient.Send(new JsonObject { ["op"] = "create", ["room"] = "ShanKoeMee_4242", ["max"] = 6 });
		friendClient.WaitFor("joined");

		MyMainMenu menu = StartPlayer("player5");
		Assert.True(Host.RunUntil(() => PhotonNetwork.Friends != null && PhotonNetwork.Friends.Any(f => f.Name == (string)friend["user_id"] && f.IsOnline), 15));
		Host.Click(menu.btnSocialRooms.gameObject);
		FriendRoomSelectionButton button = null;
		Assert.True(Host.RunUntil(() => (button = Find<FriendRoomSelectionButton>()) != null, 10));
		Host.Run(0.2f);
		Assert.Equal("friend5", button.txtName.Text);
		Assert.Equal("ShanKoeMee_4242", button.txtRoom.Text);
		Host.Click(button.btnJoin.gameObject);
		Assert.True(Host.RunUntil(() => AtTable(1) && PhotonNetwork.room.PlayerCount == 2, 10));
		Assert.Equal("ShanKoeMee_4242", PhotonNetwork.room.Name);
	}

	[Fact]
	public void PlayingWithFriendsCreatesTheRoomAndTheFriendsClientShowsTheInvitation()
	{
		JObject owner = Account("owner6");
		JObject friend = Account("friend6");
		MakeFriends(friend, owner);
		Client friendClient = new Client("friend6", dir, "Player");
		others.Add(friendClient);
		Assert.True(Wait(() => friendClient.Line("Chat: connected") != null, 60), friendClient.Log());

		MyMainMenu menu = StartPlayer("owner6");
		Host.Click(menu.btnTwentyOne.gameObject);
		TapGame(GameType.Blackjack);
		// the stake whose play with friends was tapped is the table's minimum bet (a stake times 5 at Twenty-One)
		Host.Click(Box_ChooseDifficulty.Instance.betAmountButtons[0].btnPlayWithFriends.gameObject);
		Assert.Equal(100, GlobalVariables.MinBetAmount);
		Assert.True(Host.RunUntil(() => Find<PlayWithFriendsMenu>() != null, 5));
		Box_ChooseDifficulty.Instance.Show(null);
		Host.Click(Box_ChooseDifficulty.Instance.betAmountButtons[1].btnPlayWithFriends.gameObject);
		Assert.True(Host.RunUntil(() => Find<PlayWithFriendsMenu>() != null, 5));
		Host.Run(0.5f);
		Host.Click(Find<PlayWithFriendsMenu>().btnPlay.gameObject);
		Assert.True(Host.RunUntil(() => AtTable(1), 10));
		Assert.StartsWith("Blackjack_", PhotonNetwork.room.Name);
		Assert.Equal(250, PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.MinimumBet));
		Assert.False(GlobalVariables.bLobbyRoomOwner);

		Assert.True(Wait(() => friendClient.Line("Chat: join_room from owner6 shown") != null, 20), friendClient.Log());
	}

	[Fact]
	public void AnInvitationIsAcceptedOrRejected()
	{
		JObject player = Account("player7");
		JObject friend = Account("friend7");
		MakeFriends(player, friend);
		StartPlayer("player7");
		Host.Run(0.5f);

		// the friend publishes on his channel that his room is ready
		Peer friendChat = new Peer(photon.Port, (string)friend["user_id"]);
		others.Add(friendChat);
		friendChat.Send(new JsonObject { ["op"] = "create", ["room"] = "Blackjack_77", ["max"] = 6 });
		friendChat.WaitFor("joined");
		JObject invitation = new JObject { { "type", "join_room" }, { "room_name", "Blackjack_77" }, { "message", "Room is now ready and you can join now!" },
			{ "sender", friend.ToString(Newtonsoft.Json.Formatting.None) } };
		JsonObject publish = new JsonObject { ["op"] = "publish", ["channel"] = (string)friend["user_id"],
			["msg"] = new JsonObject { ["t"] = "string", ["v"] = invitation.ToString() } };
		friendChat.Send(publish);
		Assert.True(Host.RunUntil(() => Shown(Box_RequestJoin.instance), 10));
		Assert.Equal("Room is now ready and you can join now!", Box_RequestJoin.instance.txtDescription.Text);

		bool accepted = false;
		Action<bool> onAccepted = val => accepted = val;
		AldaRex.PR_Events.inviteAccepted += onAccepted;
		try
		{
			Host.Click(Box_RequestJoin.instance.btnAccept.gameObject);
		}
		finally
		{
			AldaRex.PR_Events.inviteAccepted -= onAccepted;
		}
		Assert.True(accepted);
		Assert.True(GlobalVariables.bPlayingWithFriends);
		Assert.Equal("friend7", GlobalVariables.sender.name);
		Assert.False(Shown(Box_RequestJoin.instance));
		// he sits at the friend's table, of its game
		Assert.True(Host.RunUntil(() => AtTable(1) && PhotonNetwork.room.PlayerCount == 2, 10));
		Assert.Equal("Blackjack_77", PhotonNetwork.room.Name);
		Assert.IsType<PhotonBlackjackManager>(Table());

		// back rejects the next one
		GlobalVariables.bPlayingWithFriends = false;
		friendChat.Send(publish);
		Assert.True(Host.RunUntil(() => Shown(Box_RequestJoin.instance), 10));
		Box_RequestJoin.instance.SendMessage("onBack");
		Assert.False(Shown(Box_RequestJoin.instance));
		Assert.False(GlobalVariables.bPlayingWithFriends);
	}
}
