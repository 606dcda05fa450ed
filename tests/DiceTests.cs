// Dice: the player in this process and a bot (a child process of the start program) play a round at a dice table;
// then the rules: the face of a resting die and the winners of a tie. The web and realtime server stand-ins run in
// this process; a seat that only has to hold a score is a raw protocol peer of the realtime server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using GameWebServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static TestUi;

public class DiceTests : IDisposable
{
	readonly PhotonServer.Server photon = new PhotonServer.Server(0) { Quiet = true }.Start();
	readonly GameServer web = new GameServer();
	readonly string dir = Path.Combine(Path.GetTempPath(), "dicetests-" + Guid.NewGuid().ToString("N"));
	readonly List<IDisposable> others = new List<IDisposable>();
	readonly List<string> log = new List<string>();

	public DiceTests()
	{
		int webPort = FreePort();
		web.Start(webPort);
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", web.Url);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
		Application.logMessageReceived += OnLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		foreach (IDisposable other in others)
			other.Dispose();
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		photon.Stop();
		web.Stop();
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}

	void OnLog(string condition, string stackTrace, LogType type)
	{
		lock (log)
			log.Add(condition);
	}

	string[] Log(string pattern)
	{
		lock (log)
			return log.Where(l => Regex.IsMatch(l, pattern)).ToArray();
	}

	JObject Player(string name)
	{
		return web.Players.Values.Single(p => (string)p["name"] == name);
	}

	// The client in this process, signed in and in the Photon lobby.
	void StartPlayer(string name)
	{
		Environment.SetEnvironmentVariable("PREFS_DIR", Path.Combine(dir, name));
		Environment.SetEnvironmentVariable("FB_TEST_USER_ID", "fb_" + name);
		Environment.SetEnvironmentVariable("FB_TEST_USER_NAME", name);
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.bUpdatedChecked = false;
		Boot.Start();
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<MyMainMenu>() != null && GlobalVariables.bUpdatedChecked && PhotonNetwork.insideLobby, 30));
		Host.Run(0.5f);
	}

	// the frame loop at the pace of the clock, as the bots run theirs
	static bool RunRealtimeUntil(Func<bool> done, int seconds)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds)
				return false;
			Host.RunRealtime(0.1f);
		}
		return true;
	}

	[Fact]
	public void APlayerAndABotPayTheirStakesRollInTurnAndTheHighestTotalTakesTheBank()
	{
		RoomTests.Bot bot = new RoomTests.Bot("dicebot", dir, "DiceTraditional", 100);
		others.Add(bot);
		Assert.True(RoomTests.Wait(() => bot.LastSeats() != null, 60), bot.Log());

		web.Configuration["unlocked_games"] = new JArray("DiceTraditional");
		StartPlayer("diceplayer");
		Host.Click(UnityEngine.Object.FindObjectOfType<MyMainMenu>().btnTwentyOne.gameObject);
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<GameSelectionMenu>() != null, 5));
		Host.Run(0.6f);
		Host.Click(UnityEngine.Object.FindObjectsOfType<LevelSelectionButton>().Single(b => b.gameType == GameType.DiceTraditional).btnPlay.gameObject);
		Host.Click(Box_ChooseDifficulty.Instance.betAmountButtons[0].btnPlay.gameObject);
		Assert.True(RunRealtimeUntil(() => PhotonNetworkManager.instance != null && PhotonNetworkManager.instance.GetNumPlayers() == 2, 20));
		Assert.IsType<PhotonDiceGameManager>(PhotonNetworkManager.instance);
		Assert.Equal(100, GlobalVariables.MinBetAmount);

		// the player's turn: he rolls through the box
		Assert.True(RunRealtimeUntil(() => Shown(Box_DiceBet.instance), 60), bot.Log());
		Host.Click(Box_DiceBet.instance.btnRoll.gameObject);
		Assert.True(RunRealtimeUntil(() => Log("^Number of winners").Length > 0, 30), bot.Log());

		// each roll is three faces and their total; the highest total takes both stakes
		Dictionary<string, int> totals = new Dictionary<string, int>();
		foreach (string roll in Log(" rolls "))
		{
			Match m = Regex.Match(roll, @"^(\S+) rolls (\d), (\d), (\d): (\d+)$");
			Assert.True(m.Success, roll);
			Assert.Equal(int.Parse(m.Groups[5].Value), Enumerable.Range(2, 3).Sum(i => int.Parse(m.Groups[i].Value)));
			totals[m.Groups[1].Value] = int.Parse(m.Groups[5].Value);
		}
		Assert.Equal(new[] { "dicebot", "diceplayer" }, totals.Keys.OrderBy(k => k));
		string[] winners = totals.Where(t => t.Value == totals.Values.Max()).Select(t => t.Key).ToArray();
		foreach (string name in totals.Keys)
		{
			int share = 200 / winners.Length;
			long credits = 10000 - 100 + (winners.Contains(name) ? share - (int)(share * GlobalVariables.commision) : 0);
			Assert.True(RunRealtimeUntil(() => (long)Player(name)["credits"] == credits, 15), name + ": " + Player(name)["credits"] + "\n" + bot.Log());
		}
		Assert.Equal(winners.Length, PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.WinnerCount));

		// and the next round starts with its stakes
		Assert.True(RunRealtimeUntil(() => Log("^Stake 100 paid").Length == 2, 20), bot.Log());
	}

	[Fact]
	public void ARestingDieShowsTheFaceOfTheAxisThatPointsUp()
	{
		Camera cam = new GameObject("cam", typeof(Camera)).GetComponent<Camera>();
		GameObject die = new GameObject("die", typeof(Rigidbody), typeof(MeshRenderer));
		Dice dice = die.AddComponent<Dice>();
		Host.Run(0.1f);
		// up 3, down 4, forward 5, back 2, right 6, left 1; a die let fall where it lies (neither pushed across the table
		// nor spun) comes to rest on the face nearest up
		var faces = new[] { (new Vector3(0, 0, 0), 3), (new Vector3(180, 0, 0), 4), (new Vector3(-90, 0, 0), 5), (new Vector3(90, 0, 0), 2),
			(new Vector3(0, 0, 90), 6), (new Vector3(0, 0, -90), 1), (new Vector3(30, 40, 20), 3), (new Vector3(10, 0, 110), 6) };
		foreach (var (rotation, face) in faces)
		{
			dice.Reset();
			dice.RollTheDice(Vector3.zero, cam, Quaternion.Euler(rotation));
			Host.Run(2.5f);
			Assert.Equal(face, (int)dice.diceFace);
		}
		// thrown to a board ahead with start angles of 0-179 degrees, as the table draws them, the push and the spin
		// turn it: the throw decides the face, and each of the six comes up
		HashSet<int> seen = new HashSet<int>();
		for (int x = 10; x < 180; x += 40)
			for (int y = 10; y < 180; y += 40)
				for (int z = 10; z < 180; z += 40)
				{
					dice.Reset();
					dice.RollTheDice(new Vector3(0, 0, 6), cam, Quaternion.Euler(x, y, z));
					Host.Run(2.5f);
					seen.Add(dice.diceFace);
				}
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, seen.OrderBy(f => f));
	}

	[Fact]
	public void TwoSeatsWithTheHighestTotalBothWinAndShareTheBank()
	{
		StartPlayer("tie1");
		GlobalVariables.gameType = GameType.DiceTraditional;
		GlobalVariables.MinBetAmount = 100;
		PhotonRoomInfoManager.instance.InitialiseCardGameScripts();
		RoomInfoManager.instance.JoinRandomRoom(EnvironmentType.Public, false, 0);
		Assert.True(Host.RunUntil(() => PhotonNetworkManager.instance != null && PhotonNetworkManager.instance.GetNumPlayers() == 1, 10));

		// a second seat, a peer that holds the same total as the player's and one that holds less
		TcpClient tcp = new TcpClient("127.0.0.1", photon.Port) { ReceiveTimeout = 20000 };
		others.Add(tcp);
		StreamReader reader = new StreamReader(tcp.GetStream());
		StreamWriter writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
		Func<string, JsonObject> wait = ev => { while (true) { JsonObject m = (JsonObject)JsonNode.Parse(reader.ReadLine()); if ((string)m["ev"] == ev) return m; } };
		writer.WriteLine(new JsonObject { ["op"] = "hello", ["userId"] = "tie2", ["nick"] = "tie2" }.ToJsonString());
		wait("welcome");
		writer.WriteLine(new JsonObject { ["op"] = "join", ["room"] = PhotonNetwork.room.Name }.ToJsonString());
		int actor = (int)wait("joined")["actor"];
		Assert.True(Host.RunUntil(() => PhotonNetwork.room.PlayerCount == 2, 5));
		Host.Run(2.5f);
		Func<string, JsonObject, JsonArray> prop = (key, value) => new JsonArray(new JsonObject { ["t"] = "string", ["v"] = key }, value);
		writer.WriteLine(new JsonObject { ["op"] = "playerProps", ["actor"] = actor, ["props"] = new JsonArray(
			prop(PhotonEnums.Player.SlotIndex, new JsonObject { ["t"] = "int", ["v"] = 1 }),
			prop(PhotonEnums.Player.Active, new JsonObject { ["t"] = "bool", ["v"] = true }),
			prop(PhotonEnums.Player.Scores, new JsonObject { ["t"] = "int", ["v"] = 11 })) }.ToJsonString());
		PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.Scores, 11);
		PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, 300);
		Assert.True(Host.RunUntil(() => PhotonNetworkManager.instance.GetNumActivePlayers() == 2, 5));

		PhotonNetworkManager.instance.MakeGameRoundFinished();
		Assert.True(Host.RunUntil(() => PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.RoundMoney) == 300, 10));
		Assert.Equal(2, PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.WinnerCount));
		Assert.Equal(0, PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney));
		int share = 150 - (int)(150 * GlobalVariables.commision);
		// (the frame loop waits: the next round would take its stake)
		Assert.True(RoomTests.Wait(() => (long)Player("tie1")["credits"] == 10000 + share, 10));
		// the peer's share comes to it, for its client to add to its credits
		JsonObject paid = wait("rpc");
		while (!((JsonArray)paid["args"]).Any(a => a != null && (string)a["t"] == "int" && (int)a["v"] == share))
			paid = wait("rpc");
	}
}
