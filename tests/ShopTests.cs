// The shop and payments through the game's own boxes, against the GameServer stand-in hosted here (payments answer
// unpaid): the shop's tabs, a promotion package, top-up cards, Easypoint, phone verification and carrier billing,
// the exchanges, the bank and auctions; then the rules they rest on.
using System;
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

public class ShopTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly PhotonServer.Server photon = new PhotonServer.Server(0) { Quiet = true }.Start();
	readonly string prefs = Path.Combine(Path.GetTempPath(), "shop-tests-" + Guid.NewGuid().ToString("N"));

	public ShopTests()
	{
		Host.Reset();
		Directory.CreateDirectory(prefs);
		Environment.SetEnvironmentVariable("PREFS_DIR", prefs);
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
		PlayerPrefs.DeleteAll();
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.User = null;
		GlobalVariables.bUpdatedChecked = false;
		GlobalVariables.iapItem = null;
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

	static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	static bool Shown(HUDBox box)
	{
		return (bool)typeof(HUDBox).GetField("bActive", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
	}

	static string Message()
	{
		return Shown(UI_MessageBox.instance) ? UI_MessageBox.instance.txtMessage.Text : null;
	}

	// a player's session stored on this device (as after a sign-in): the server's record of the player
	JObject SignIn(string fbId, string name)
	{
		Request request = new Request { Method = "POST", Path = "/user/login_facebook" };
		request.Params["fb_id"] = fbId;
		request.Params["fb_token"] = "token";
		request.Params["name"] = name;
		JObject data = (JObject)server.Handle(request)["data"];
		PlayerProfile.LifeStartTime = DateTime.UtcNow.ToString("o");
		PR_Profile.AccessToken = (string)data["access_token"];
		PR_Profile.User = data["user"].ToString();
		JObject player = server.Players[(string)data["player"]["_id"]];
		PR_Profile.Player = player.ToString();
		GlobalVariables.User = PR_User.User;
		GlobalVariables.Player = PR_Player.Player;
		return player;
	}

	// the start up to the main menu with its application check done
	void StartMenu()
	{
		Boot.Start();
		Assert.True(Host.RunUntil(() => Find<MyMainMenu>() != null && GlobalVariables.bUpdatedChecked, 30));
		Host.Run(0.5f);
		if (Shown(UI_MessageBox.instance))
			UI_MessageBox.instance.Hide();
	}

	// the player read again from the server, as the boxes see it
	void Refresh()
	{
		bool done = false;
		PR_Player.RefreshPlayerData(www => { done = true; return 0; });
		Assert.True(Host.RunUntil(() => done, 5));
	}

	static void Click(Component c)
	{
		Host.Click(c.gameObject);
	}

	static string[] ShopTitles()
	{
		return UnityEngine.Object.FindObjectsOfType<ShopItem>().Select(i => i.iapItem.title).OrderBy(t => t).ToArray();
	}

	[Fact]
	public void ShopTabsListTheServersItemsLeavingOutOwnedBadges()
	{
		server.Configuration["iap_coins"] = new JArray(new JObject { { "sku", "coins_1" }, { "title", "1000 coins" }, { "localised_price", 1000 } },
			new JObject { { "sku", "coins_2" }, { "title", "5000 coins" }, { "localised_price", 4500 } });
		server.Configuration["iap_gems"] = new JArray(new JObject { { "sku", "gems_1" }, { "title", "50 gems" } });
		foreach (var (id, type) in new[] { ("b1", "badge"), ("b2", "badge"), ("h1", "house"), ("c1", "car") })
			server.SellableItems.Add(new JObject { { "_id", id }, { "type", type }, { "title", new JObject { { "mm", "title " + id } } } });
		server.StickerGroups.Add(new JObject { { "_id", "s1" }, { "title", "Cats" } });
		JObject player = SignIn("5151", "Ko Ko");
		((JArray)player["sellable_item_ids"]).Add("b1");
		PR_Profile.Player = player.ToString();
		StartMenu();
		Click(Find<MyMainMenu>().btnCoins);
		Assert.True(Shown(Box_Shop.instance));
		Assert.Equal(new[] { "1000 coins", "5000 coins" }, ShopTitles());
		Click(Box_Shop.instance.btnGems);
		Assert.Equal(new[] { "50 gems" }, ShopTitles());
		Click(Box_Shop.instance.btnBadges);
		Assert.True(Host.RunUntil(() => ShopTitles().Length > 0, 5));
		Assert.Equal(new[] { "title b2" }, ShopTitles());
		Click(Box_Shop.instance.btnHouses);
		Assert.True(Host.RunUntil(() => ShopTitles().SequenceEqual(new[] { "title h1" }), 5));
		Click(Box_Shop.instance.btnCars);
		Assert.True(Host.RunUntil(() => ShopTitles().SequenceEqual(new[] { "title c1" }), 5));
		Click(Box_Shop.instance.btnStickers);
		Assert.True(Host.RunUntil(() => ShopTitles().SequenceEqual(new[] { "Cats" }), 5));
	}
}
