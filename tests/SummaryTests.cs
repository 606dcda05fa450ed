// The race summary screen (SummaryMenu): it takes the table HUD's place with the finishers of the room, and its
// disconnect goes back to the menu. The web and realtime server stand-ins run in this process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestUi;

/// <summary>
/// Checks the race summary screen end to end in one test: it boots the program, creates a room
/// through the realtime server, marks the local player finished with a rank and time, and opens the
/// in-game HUD. Creating the summary must remove the HUD and log one line per finisher, which the
/// test reads from a list that OnLog fills from Unity's log callback. The disconnect button asks
/// for confirmation, and OK must return to the menu scene.
/// </summary>
public class SummaryTests : IDisposable
{
	readonly PhotonServer.Server photon = new PhotonServer.Server(0) { Quiet = true }.Start();
	readonly GameWebServer.GameServer web = new GameWebServer.GameServer();
	readonly string dir = Path.Combine(Path.GetTempPath(), "summarytests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> log = new List<string>();

	public SummaryTests()
	{
		int webPort = FreePort();
		web.Start(webPort);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", web.Url);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
		// One prefs folder and test user serve the single racer in this test.
		Environment.SetEnvironmentVariable("PREFS_DIR", dir);
		Environment.SetEnvironmentVariable("FB_TEST_USER_ID", "fb_racer");
		Environment.SetEnvironmentVariable("FB_TEST_USER_NAME", "racer");
		// Subscribed before boot so no log line is missed, and removed in Dispose so later tests
		// do not add to a disposed list.
		Application.logMessageReceived += OnLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		photon.Stop();
		web.Stop();
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}

	void OnLog(string condition, string stackTrace, LogType type)
	{
		// Log callbacks may come from threads other than the test's, so adds are locked.
		lock (log)
			log.Add(condition);
	}

	[Fact]
	public void TheSummaryTakesTheHUDsPlaceListsTheFinishersAndItsDisconnectGoesBackToTheMenu()
	{
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.bUpdatedChecked = false;
		Boot.Start();
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<MyMainMenu>() != null && PhotonNetwork.insideLobby, 30));
		PhotonNetwork.CreateRoom("race", new RoomOptions(), TypedLobby.Default);
		Assert.True(Host.RunUntil(() => PhotonNetwork.inRoom, 10));
		// Rank index 0 and time 42 are what the summary turns into "Race: 1. racer in 42": the
		// index is shown counted from 1.
		PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, new[] { "race_completed", "rank_index", "time_taken" }, new object[] { true, 0, 42 });
		MainMenuManager.instance.CreateBox(MenuType.IngameHUDMenu);
		Assert.True(Host.RunUntil(() => InGameHUDMenu.instance != null, 5));

		SummaryMenu.Create();
		Assert.True(Host.RunUntil(() => SummaryMenu.instance != null && log.Contains("Race: 1. racer in 42"), 5));
		Assert.Null(UnityEngine.Object.FindObjectOfType<InGameHUDMenu>());

		Host.Click(SummaryMenu.instance.btnDisconnect.gameObject);
		// The disconnect only asks for confirmation; the OK tap is what leaves the room and
		// returns to the menu.
		Host.Click(UI_MessageBox.instance.btnOK.gameObject);
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<SummaryMenu>() == null && UnityEngine.Object.FindObjectOfType<MyMainMenu>() != null, 5));
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}
}
