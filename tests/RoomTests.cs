// Rooms and seats: the web and realtime server stand-ins run in this process; bots are child processes of the
// start program (each client keeps its own statics), the player is the client in this process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static TestUi;

public class RoomTests : TableTests
{
	public RoomTests() : base("roomtests")
	{
	}

	// A bot client: the start program with CONTROLLER_TYPE=Bot, its log read line by line (the table tests use it too).
	public class Bot : IDisposable
	{
		private readonly Process process;
		private readonly List<string> lines = new List<string>();

		public Bot(string name, string prefsDir, string game, int stake, int seconds = 120)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\"")
			{
				RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			};
			info.Environment["CONTROLLER_TYPE"] = "Bot";
			info.Environment["BOT_GAME"] = game;
			info.Environment["BOT_STAKE"] = stake.ToString();
			info.Environment["PREFS_DIR"] = Path.Combine(prefsDir, name);
			info.Environment["FB_TEST_USER_ID"] = "fb_" + name;
			info.Environment["FB_TEST_USER_NAME"] = name;
			info.Environment["RUN_SECONDS"] = seconds.ToString();
			process = Process.Start(info);
			process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
			process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
		}

		// The room and number of seats of the last seats line of the log.
		public Match LastSeats()
		{
			lock (lines)
				return lines.Select(l => Regex.Match(l, @"Seats in room (\S+) \((\d+)\)")).LastOrDefault(m => m.Success);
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

	internal static bool Wait(Func<bool> done, int seconds)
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

	// Two bots of the same game and stake: the first finds no room and creates one, the second joins it.
	private string TwoBotsAtOneTable()
	{
		bots.Add(new Bot("bot1", dir, "ShanKoeMee", 100));
		Assert.True(Wait(() => bots[0].LastSeats() != null, 60), bots[0].Log());
		bots.Add(new Bot("bot2", dir, "ShanKoeMee", 100));
		Func<Bot, bool> seated = b => b.LastSeats() != null && b.LastSeats().Groups[2].Value == "2";
		Assert.True(Wait(() => bots.All(seated), 60), bots[0].Log() + "\n-----\n" + bots[1].Log());
		Assert.Equal(bots[0].LastSeats().Groups[1].Value, bots[1].LastSeats().Groups[1].Value);
		return bots[0].LastSeats().Groups[1].Value;
	}

	// the table manager of the room this client joined
	private static PhotonNetworkManager Table()
	{
		return UnityEngine.Object.FindObjectOfType<PhotonNetworkManager>();
	}

	[Fact]
	public void QuickJoinCreatesARoomThenTheSecondBotJoinsAndBothSeeBothSeats()
	{
		string room = TwoBotsAtOneTable();
		Assert.Equal(new[] { room }, photon.RoomNames);
		Assert.StartsWith("ShanKoeMee_", room);
	}

	[Fact]
	public void APlayerListsTheBotsRoomJoinsItAndEveryoneSeesThreeSeats()
	{
		string room = TwoBotsAtOneTable();
		SignIn("player1");
		GlobalVariables.gameType = GameType.ShanKoeMee;
		MainMenuManager.instance.CreateMenu(MenuType.JoinRoomsMenu);
		RoomSelectionButton button = null;
		Assert.True(Host.RunUntil(() => (button = UnityEngine.Object.FindObjectsOfType<RoomSelectionButton>().FirstOrDefault(b => b.RoomName == room)) != null, 10));
		Host.Run(0.5f);
		Host.Click(button.btnJoin.gameObject);
		Assert.True(Host.RunUntil(() => Table() != null && Table().GetNumPlayers() == 3, 15));
		Assert.Equal(room, PhotonNetwork.room.Name);
		Assert.True(Wait(() => bots.All(b => b.LastSeats().Groups[2].Value == "3"), 20), bots[0].Log());
		// every seat has its own slot, and one of them is the dealer (the master while no dealer is set)
		Assert.Equal(3, PhotonNetworkManager.instance.GetSortedPlayerList().Select(p => PhotonUtility.GetPlayerProperties<int>(p, PhotonEnums.Player.SlotIndex)).Distinct().Count());
		Assert.Equal(PhotonNetwork.masterClient, PhotonNetworkManager.instance.GetDealerPlayer());

		// the first bot (master, so dealer) goes away: its seat goes and the dealer mark passes on
		bots[0].Dispose();
		// the dealer mark names the leaver until the new master hands it on
		Assert.True(Host.RunUntil(() => Table().GetNumPlayers() == 2 && Table().GetDealerPlayer() != null, 15));
		Assert.NotEqual("bot1", Table().GetDealerPlayer().NickName);
		Assert.True(Wait(() => bots[1].LastSeats().Groups[2].Value == "2", 10), bots[1].Log());
	}

	[Fact]
	public void APrivateRoomCreatedByNameAppearsInAnotherClientsList()
	{
		SignIn("host1");
		GlobalVariables.gameType = GameType.ShanKoeMee;
		GlobalVariables.environment = EnvironmentType.Private;
		MainMenuManager.instance.CreateMenu(MenuType.JoinRoomsMenu);
		Host.Run(0.5f);
		JoinRoomsMenu menu = UnityEngine.Object.FindObjectOfType<JoinRoomsMenu>();
		menu.inputRoomName.text = "friends table";
		menu.inputPassword.text = "secret";
		menu.inputPasswordConfirm.text = "secret";
		Host.Click(menu.btnCreateNewRoom.gameObject);
		Assert.True(Host.RunUntil(() => Table() != null && Table().GetNumPlayers() == 1, 10));

		// another client, here a raw protocol peer in the lobby, gets the room in its list
		using (TcpClient tcp = new TcpClient("127.0.0.1", photon.Port))
		{
			tcp.ReceiveTimeout = 5000;
			StreamReader reader = new StreamReader(tcp.GetStream());
			StreamWriter writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
			writer.WriteLine("{\"op\":\"hello\",\"userId\":\"lister\",\"nick\":\"lister\"}");
			writer.WriteLine("{\"op\":\"joinLobby\"}");
			JsonObject rooms = null;
			while (rooms == null)
			{
				JsonObject m = (JsonObject)JsonNode.Parse(reader.ReadLine());
				if ((string)m["ev"] == "rooms")
					rooms = m;
			}
			JsonNode listed = ((JsonArray)rooms["list"]).FirstOrDefault(r => (string)r["name"] == "friends table");
			Assert.NotNull(listed);
			Assert.Contains("Private", listed["props"].ToJsonString());
			// the password stays out of what the lobby lists
			Assert.DoesNotContain("secret", listed["props"].ToJsonString());
		}
	}

	[Fact]
	public void AClientReconnectsAfterLosingTheConnection()
	{
		SignIn("player2");
		PhotonNetwork.Disconnect();
		Assert.True(Host.RunUntil(() => !PhotonNetwork.connected, 5));
		MenuPhotonNetworkManager.instance.Connect();
		Assert.True(Host.RunUntil(() => PhotonNetwork.insideLobby, 10));
	}
}
