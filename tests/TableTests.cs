// What the table games' tests share: the web and realtime server stand-ins hosted here, bots as child processes of
// the start program (RoomTests.Bot), this process's log, and the player as the client in this process, run in
// real time beside the bots.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestUi;

public abstract class TableTests : IDisposable
{
	protected readonly PhotonServer.Server photon = new PhotonServer.Server(0) { Quiet = true }.Start();
	protected readonly GameWebServer.GameServer web = new GameWebServer.GameServer();
	protected readonly string dir;
	protected readonly List<RoomTests.Bot> bots = new List<RoomTests.Bot>();
	readonly List<string> log = new List<string>();

	protected TableTests(string name)
	{
		dir = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
		web.Start(FreePort());
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", web.Url);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
		GlobalVariables.bQuitOnNextRound = false;
		Application.logMessageReceived += OnLog;
	}

	public virtual void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		foreach (RoomTests.Bot bot in bots)
			bot.Dispose();
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		photon.Stop();
		web.Stop();
	}

	void OnLog(string message, string stackTrace, LogType type)
	{
		lock (log)
			log.Add(message);
	}

	protected string[] Log()
	{
		lock (log)
			return log.ToArray();
	}

	protected static string[] Lines(RoomTests.Bot bot)
	{
		return bot.Log().Split('\n');
	}

	// the credits the web server stand-in holds for the player of that name
	protected long Credits(string name)
	{
		lock (web.Players)
			return (long)web.Players.Values.First(p => (string)p["name"] == name)["credits"];
	}

	// runs this client in real time (its timers run beside the bots') until done
	protected static bool Realtime(Func<bool> done, float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds)
				return false;
			Host.RunRealtime(0.05f);
		}
		return true;
	}

	// The player client in this process, a new start of the program: the login menu signs in by itself, then the
	// lobby.
	protected void SignIn(string name)
	{
		Environment.SetEnvironmentVariable("PREFS_DIR", Path.Combine(dir, name));
		Environment.SetEnvironmentVariable("FB_TEST_USER_ID", "fb_" + name);
		Environment.SetEnvironmentVariable("FB_TEST_USER_NAME", name);
		Host.Reset();
		PhotonNetwork.AuthValues = null;
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.User = null;
		Boot.Start();
		Assert.True(Host.RunUntil(() => GlobalVariables.bAuthorised && UnityEngine.Object.FindObjectOfType<MyMainMenu>() != null, 15));
		MenuPhotonNetworkManager.instance.Connect();
		Assert.True(Host.RunUntil(() => PhotonNetwork.insideLobby, 10));
	}
}
