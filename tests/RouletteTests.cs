// Roulette: the player in this process picks Roulette in the lobby, the Game_Roulette scene comes up, he places
// chips and spins; then the payouts of the table's bets. The web and realtime server stand-ins run in this process.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GameWebServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestUi;

public class RouletteTests : IDisposable
{
	readonly PhotonServer.Server photon = new PhotonServer.Server(0) { Quiet = true }.Start();
	readonly GameServer web = new GameServer();
	readonly string dir = Path.Combine(Path.GetTempPath(), "roulettetests-" + Guid.NewGuid().ToString("N"));

	public RouletteTests()
	{
		int webPort = FreePort();
		web.Start(webPort);
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", web.Url);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
		Environment.SetEnvironmentVariable("PREFS_DIR", dir);
		Environment.SetEnvironmentVariable("FB_TEST_USER_ID", "fb_roulette");
		Environment.SetEnvironmentVariable("FB_TEST_USER_NAME", "roulette");
	}

	public void Dispose()
	{
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		photon.Stop();
		web.Stop();
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}

	static RouletteBetButton Bet(string id)
	{
		return UnityEngine.Object.FindObjectsOfType<RouletteBetButton>().Single(b => b.ButtonID == id);
	}

	static readonly int[] Red = { 1, 3, 5, 7, 9, 12, 14, 16, 18, 19, 21, 23, 25, 27, 30, 32, 34, 36 };

	[Fact]
	public void APlayerPicksRouletteBetsFiftyOnSeventeenAndTwoHundredOnRedSpinsAndIsPaidWhatTheNumberPays()
	{
		Request request = new Request { Method = "POST", Path = "/user/login_facebook" };
		request.Params["fb_id"] = "fb_roulette";
		request.Params["fb_token"] = "token";
		request.Params["name"] = "roulette";
		JObject player = web.Players[(string)web.Handle(request)["data"]["player"]["_id"]];
		player["credits"] = 5000;
		web.Configuration["unlocked_games"] = new JArray("Roulette");
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.bUpdatedChecked = false;
		Boot.Start();
		Assert.True(Host.RunUntil(() => Find<MyMainMenu>() != null && GlobalVariables.bUpdatedChecked && PhotonNetwork.insideLobby, 30));
		Host.Run(0.5f);
		Host.Click(Find<MyMainMenu>().btnTwentyOne.gameObject);
		Assert.True(Host.RunUntil(() => Find<GameSelectionMenu>() != null, 5));
		Host.Run(0.6f);
		Host.Click(UnityEngine.Object.FindObjectsOfType<LevelSelectionButton>().Single(b => b.gameType == GameType.Roulette).btnPlay.gameObject);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Game_Roulette" && Find<RouletteHUDMenu>() != null, 10));
		Host.Run(0.5f);
		RouletteHUDMenu hud = RouletteHUDMenu.instance;

		// a spin with no bet: the warning, and the wheel stays
		Host.Click(hud.btnSpin.gameObject);
		Assert.True(Shown(UI_MessageBox.instance));
		Assert.False(RouletteWheel.instance.bSpinning);
		UI_MessageBox.instance.Hide();

		Host.Click(hud.btnChip50.gameObject);
		Host.Click(Bet("17").gameObject);
		Host.Click(hud.btnChip200.gameObject);
		Host.Click(Bet("Red").gameObject);
		Assert.Equal(4750, GlobalVariables.Player.credits);
		Host.Click(hud.btnSpin.gameObject);
		Assert.True(RouletteWheel.instance.bSpinning);
		Assert.True(Host.RunUntil(() => !RouletteWheel.instance.bSpinning, 10));

		int num = RouletteBall.instance.num;
		long pays = (num == 17 ? 50 * 36 : 0) + (Red.Contains(num) ? 200 * 2 : 0);
		long credits = 4750 + pays - (long)(pays * GlobalVariables.commision);
		Assert.True(Host.RunUntil(() => Shown(pays > 0 ? (HUDBox)Box_RouletteWinner.instance : Box_RouletteLoser.instance), 2), num.ToString());
		Assert.True(Host.RunUntil(() => (long)player["credits"] == credits && GlobalVariables.Player.credits == credits, 5), num + ": " + player["credits"] + ", " + GlobalVariables.Player.credits);

		// the next spin starts from an empty table: 100 on red is all it takes and pays
		Host.Click(hud.btnChip100.gameObject);
		Host.Click(Bet("Red").gameObject);
		Host.Click(hud.btnSpin.gameObject);
		Assert.True(Host.RunUntil(() => !RouletteWheel.instance.bSpinning, 10));
		Host.Run(1);
		num = RouletteBall.instance.num;
		pays = Red.Contains(num) ? 100 * 2 : 0;
		credits += pays - (long)(pays * GlobalVariables.commision) - 100;
		Assert.True(Host.RunUntil(() => (long)player["credits"] == credits && GlobalVariables.Player.credits == credits, 5), num + ": " + player["credits"] + ", " + GlobalVariables.Player.credits);

		// Clear gives back what the chips took
		Host.Click(Bet("0").gameObject);
		Assert.Equal(credits - 100, GlobalVariables.Player.credits);
		Host.Click(hud.btnClear.gameObject);
		Assert.Equal(credits, GlobalVariables.Player.credits);

		// back: the pause box, whose quit goes back to the main menu
		hud.SendMessage("onBack");
		Assert.True(Shown(Box_Pause.instance));
		Host.Click(Box_Pause.instance.btnQuitGame.gameObject);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Menu" && Shown(Find<MyMainMenu>()), 5));
	}

	[Fact]
	public void ANumberPaysThirtyFiveToOneAColumnTwoToOneAColourOneToOneAndZeroIsNeitherColour()
	{
		Boot.Start();
		SceneManager.LoadScene("Game_Roulette");
		Host.Run(0.1f);
		// what a chip brings back, itself included
		Assert.Equal(36, Bet("17").GetPayout(17));
		Assert.Equal(0, Bet("17").GetPayout(18));
		Assert.Equal(36, Bet("0").GetPayout(0));
		Assert.Equal(3, Bet("TwoToOne03").GetPayout(34));
		Assert.Equal(0, Bet("TwoToOne01").GetPayout(34));
		Assert.Equal(2, Bet("Red").GetPayout(19));
		Assert.Equal(0, Bet("Black").GetPayout(19));
		Assert.Equal(2, Bet("Black").GetPayout(20));
		Assert.Equal(0, Bet("Red").GetPayout(0));
		Assert.Equal(0, Bet("Black").GetPayout(0));
		Assert.Equal(0, Bet("TwoToOne01").GetPayout(0));
	}
}
