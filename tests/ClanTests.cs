// Clans through the clan boxes, against the GameServer and PhotonServer stand-ins hosted here. Two players, A (who
// makes and owns the clan) and B, are two starts of the program in turn, each with its own PlayerPrefs folder, on the
// same servers. No file of the game sends or accepts a join request, so the tests put the request and B's membership
// into the server's state.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using AldaRex;
using DalroMex.UI;
using GameWebServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static TestUi;

/// <summary>
/// Tests the clan boxes with two players, a and b, whom the constructor signs up on the GameServer.
/// Send posts straight to the server's handler with an access token; tests use it to build state
/// such as clans and messages without the UI. a and b are the server's own player records, so
/// changes the game causes on the server show up in them and edits to them reach the server. Start
/// boots the program as one player: it drops any Photon connection, clears the statics, points
/// PlayerPrefs at that player's folder, writes the stored session and waits for the main menu and
/// the update check. Rows, Tap, Until and Message shorten the checks on boxes.
/// </summary>
public class ClanTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly PhotonServer.Server photon = new PhotonServer.Server(0) { Quiet = true }.Start();
	readonly string prefs = Path.Combine(Path.GetTempPath(), "clan-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Server player records held by reference; assertions such as a["gems"] read the server's live
	/// values.
	/// </summary>
	readonly JObject a, b;
	string tokenA, tokenB;

	public ClanTests()
	{
		Host.Reset();
		int port = FreePort();
		server.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
		a = SignUp("7001", "Aung", out tokenA);
		b = SignUp("7002", "Bo Bo", out tokenB);
	}

	public void Dispose()
	{
		// Ends any live connection before the host reset, so none carries over into the next test.
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		server.Stop();
		photon.Stop();
		try { Directory.Delete(prefs, true); } catch (IOException) { }
	}

	JObject Send(string path, string token, params (string, object)[] fields)
	{
		Request request = new Request { Method = "POST", Path = path };
		request.Params["access_token"] = token;
		foreach (var (name, value) in fields)
			request.Params[name] = value.ToString();
		return server.Handle(request);
	}

	JObject SignUp(string fbId, string name, out string token)
	{
		// Signing in needs no token, so an empty one is sent.
		JObject data = (JObject)Send("/user/login_facebook", "", ("fb_id", fbId), ("fb_token", "t"), ("name", name))["data"];
		token = (string)data["access_token"];
		return server.Players[(string)data["player"]["_id"]];
	}

	// A's clan, as Box_CreateClan makes it; with B as a member when asked
	JObject MakeClan(bool withB, string name = "Golden Lions")
	{
		string id = (string)Send("/clan/create", tokenA, ("name", name), ("logo_type", "defaultLogos1"), ("price", 0), ("is_credits", true))["data"]["_id"];
		// Joining is done in the server state, because no game code sends or accepts a join
		// request.
		if (withB)
			server.AddClanMember(id, (string)b["_id"]);
		return server.Clans[id];
	}

	// a start of the program for a player who signed in on this device earlier, up to the main menu
	void Start(JObject player)
	{
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.User = null;
		// Cleared so the wait at the end of Start sees this boot's update check, not the last
		// one's.
		GlobalVariables.bUpdatedChecked = false;
		// Each player's PlayerPrefs sit in their own folder under prefs, named by fb_id, so A's
		// and B's devices never share prefs.
		Environment.SetEnvironmentVariable("PREFS_DIR", Path.Combine(prefs, (string)player["fb_id"]));
		Environment.SetEnvironmentVariable("FB_TEST_USER_ID", (string)player["fb_id"]);
		Environment.SetEnvironmentVariable("FB_TEST_USER_NAME", (string)player["name"]);
		PlayerProfile.LifeStartTime = DateTime.UtcNow.ToString("o");
		// A reference check: only the object a gets tokenA, and any other player gets tokenB.
		PR_Profile.AccessToken = player == a ? tokenA : tokenB;
		PR_Profile.User = server.Users[(string)player["user_id"]].ToString();
		PR_Profile.Player = player.ToString();
		Boot.Start();
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<MyMainMenu>() != null && GlobalVariables.bUpdatedChecked, 30));
	}

	// the clan tab, chosen on the dashboard
	Box_ClanMy MyClan()
	{
		Box_ClanMy mine = SocialTests.Tab<Box_ClanMy>();
		// The name text stays empty until the clan has loaded into the tab.
		Assert.True(Until(() => mine.txtName.text != ""));
		return mine;
	}

	static bool Until(Func<bool> done)
	{
		return Host.RunUntil(done, 10);
	}

	static void Tap(Component button)
	{
		Host.Click(button.gameObject);
	}

	// the rows of a list box
	static PR_Resource[] Rows(HUDBox box)
	{
		// Reads HUDBox's private field "rows" by reflection, so renaming that field breaks every
		// test that calls Rows.
		var rows = (EnhancedUI.SmallList<PR_Resource>)typeof(HUDBox).GetField("rows", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
		return Enumerable.Range(0, rows.Count).Select(i => rows[i]).ToArray();
	}

	static string Message()
	{
		return UI_MessageBox.instance.txtMessage.Text;
	}

	[Fact]
	public void CreatingAClanNeedsANameAndTakesTheChosenLogo()
	{
		Start(a);
		Box_ClanMy mine = SocialTests.Tab<Box_ClanMy>();
		Box_CreateClan create = Box_CreateClan.instance;
		create.Show();
		Tap(create.btnCreate);
		// Without a name, no request is sent and the message box shows the key
		// ID_NeedToTypeClanName.
		Assert.Equal("ID_NeedToTypeClanName", Message());

		// the logo until one is chosen: the first default one
		Assert.Same(Box_ChooseClanLogo.instance.defaultLogos[0], create.imgIcon.sprite);
		Tap(create.btnChooseLogo);
		Box_ChooseClanLogo chooser = Box_ChooseClanLogo.instance;
		// Choosing a logo hides the create box while the chooser shows, and picking one swaps them
		// back.
		Assert.True(Shown(chooser) && !Shown(create));
		ClanLogoButton logo = UnityEngine.Object.FindObjectsOfType<ClanLogoButton>().Single(l => l.logo == chooser.defaultLogos[2]);
		Tap(logo.btnLogo);
		Assert.True(Shown(create) && !Shown(chooser));
		Assert.Same(logo.logo, create.imgIcon.sprite);

		create.inputFieldName.text = "Golden Lions";
		Tap(create.btnCreate);
		Assert.True(Until(() => mine.txtName.text == "Golden Lions"));
		JObject clan = server.Clans.Values.Single();
		// The server stores the chosen sprite's name as the clan's logo_type.
		Assert.Equal(logo.logo.name, (string)clan["logo_type"]);
		Assert.Equal((string)clan["_id"], GlobalVariables.Player.clan_id);
		Assert.Equal("ID_ClanCreated", Message());
	}

	[Fact]
	public void TheLogoPackIsBoughtOnceAndItsBuyPanelStaysHidden()
	{
		Start(a);
		Box_ChooseClanLogo chooser = Box_ChooseClanLogo.instance;
		// A known price: after buying, gems must be exactly StartingGems minus 4.
		chooser.packPrice = 4;
		chooser.Show();
		Tap(chooser.togglePack01);
		Assert.True(chooser.objBuyPack.activeSelf);
		Tap(chooser.btnBuyPack);
		Assert.True(Until(() => !chooser.objBuyPack.activeSelf));
		Assert.Equal("ID_ChatPackBought", Message());
		Assert.Equal(GameServer.StartingGems - 4, (long)a["gems"]);
		Assert.Equal(new[] { "pack_01" }, a["items"].Values<string>());
		// Switching away and back shows the buy panel stays hidden once pack_01 is in the player's
		// items.
		Tap(chooser.toggleDefault);
		Tap(chooser.togglePack01);
		Assert.False(chooser.objBuyPack.activeSelf);
	}

	[Fact]
	public void MyClanShowsItsDetailsAndTheOwnersOrAMembersButtons()
	{
		MakeClan(true);
		Send("/clan/message", tokenA, ("message", "Welcome"));
		Start(a);
		Box_ClanMy mine = MyClan();
		// Two members: A, the owner, and B, added by MakeClan.
		Assert.Equal("Members : 2", mine.txtMembers.text);
		Assert.True(mine.btnDistribute.gameObject.activeSelf && mine.btnDestroyClan.gameObject.activeSelf);
		Assert.False(mine.btnLeave.gameObject.activeSelf);
		// The one cell is the message A posted before starting.
		Assert.True(Until(() => mine.scroller.NumberOfCells == 1));

		Start(b);
		mine = MyClan();
		Assert.Equal("Golden Lions", mine.txtName.text);
		Assert.True(mine.btnLeave.gameObject.activeSelf);
		Assert.False(mine.btnDistribute.gameObject.activeSelf || mine.btnDestroyClan.gameObject.activeSelf);
	}

	[Fact]
	public void AMemberDonatesAndTheOwnerDistributesToEveryMember()
	{
		JObject clan = MakeClan(true);
		long creditsA = (long)a["credits"], creditsB = (long)b["credits"];
		Start(b);
		Box_Members members = Box_Members.instance;
		members.Show();
		Assert.True(Until(() => Rows(members).Length == 2));
		Assert.Equal(new[] { "Aung", "Bo Bo" }, Rows(members).Select(m => ((PR_Player)m).name));

		Box_DonateToClan donate = Box_DonateToClan.instance;
		donate.Show();
		// Each slider step is 500 credits, so value 2 donates 1000, as the next checks show.
		donate.sliderCoins.slider.value = 2;
		Tap(donate.btnDonate);
		Assert.True(Until(() => Message() == "ID_ClanDonateSuccessful"));
		Assert.Equal(1000, (long)clan["credits"]);
		Assert.Equal(creditsB - 1000, (long)b["credits"]);
		Assert.Equal(creditsB - 1000, GlobalVariables.Player.credits);

		Start(a);
		Box_ClanMy mine = MyClan();
		Assert.Equal("1000", mine.txtCredits.Text);
		Tap(mine.btnDistribute);
		// The clan's 1000 credits are split over 2 members, 500 each: A ends at creditsA + 500,
		// and B at creditsB - 1000 + 500 = creditsB - 500.
		Assert.True(Until(() => Message() == "ID_ClanDistributeMessage"));
		Assert.Equal("0", mine.txtCredits.Text);
		Assert.Equal(0, (long)clan["credits"]);
		Assert.Equal(creditsA + 500, (long)a["credits"]);
		Assert.Equal(creditsB - 500, (long)b["credits"]);
	}

	[Fact]
	public void DonationSlidersStopAt5000AndNothingIsSentAtZero()
	{
		JObject clan = MakeClan(true);
		// At 500 a step, 20000 credits reach the 5000 cap at 10 steps, and 1234 gems allow 2 whole
		// steps.
		b["credits"] = 20000;
		b["gems"] = 1234;
		Start(b);
		Box_DonateToClan donate = Box_DonateToClan.instance;
		donate.Show();
		Assert.Equal(10, donate.sliderCoins.slider.maxValue);
		Assert.Equal(2, donate.sliderGems.slider.maxValue);
		// 5 is above the maximum of 2, so the slider stops at 2 and the field shows 2 × 500 =
		// 1000.
		donate.sliderGems.slider.value = 5;
		Assert.Equal("1000", donate.inputFieldGems.text);
		donate.sliderGems.slider.value = 0;
		Tap(donate.btnDonate);
		Assert.Equal("You need to donate credits or gems!", Message());
		// Leaves time for any request to arrive before checking that no gems moved.
		Host.Run(0.5f);
		Assert.Equal(0, (long)clan["gems"]);
		Assert.Equal(1234, (long)b["gems"]);
	}

	[Fact]
	public void AChatLineFromOneMemberReachesAnother()
	{
		MakeClan(true);
		Start(a);
		Box_ClanChat chat = Box_ClanChat.instance;
		chat.Show();
		chat.inputField.text = "Mingalaba";
		Tap(chat.btnSubmit);
		// Both the chat box and the my-clan message field post clan messages, so the server holds
		// two.
		Assert.True(Until(() => server.ClanMessages.Count == 1));
		Box_ClanMy mine = MyClan();
		mine.InputFieldMessage.text = "Tonight at 8";
		Tap(mine.btnSendMessage);
		Assert.True(Until(() => server.ClanMessages.Count == 2));

		Start(b);
		chat = Box_ClanChat.instance;
		chat.Show();
		Assert.Equal("Golden Lions", chat.txtTitle.Text);
		Assert.True(Until(() => chat.adapterChat.Items.Count == 2));
		// Sorted, so the check does not depend on the order the two messages arrive in.
		Assert.Equal(new[] { "Mingalaba", "Tonight at 8" }, chat.adapterChat.Items.Select(m => m.message).OrderBy(m => m));
		Assert.All(chat.adapterChat.Items, m => Assert.Equal("Aung", m.player_name));
	}

	[Fact]
	public void ClanChatNeedsAClanAndSomeText()
	{
		Start(a);
		Box_ClanChat.instance.Show();
		// Without a clan, the chat box shows a toast instead of the message box.
		Assert.Equal("ID_PlayerDontHaveClanYet", ToastBox.instance.txtMessage.Text);
		MakeClan(false);
		// A fresh start, so A's stored player carries the new clan_id.
		Start(a);
		Box_ClanChat chat = Box_ClanChat.instance;
		chat.Show();
		Tap(chat.btnSubmit);
		Assert.Equal("ID_YouNeedToTypeSomething", ToastBox.instance.txtMessage.Text);
		Host.Run(0.5f);
		Assert.Empty(server.ClanMessages);
	}

	[Fact]
	public void SearchListsEveryClanOrThoseMatchingTheText()
	{
		MakeClan(false);
		Send("/clan/create", tokenB, ("name", "Silver Tigers"), ("logo_type", "defaultLogos0"), ("price", 0), ("is_credits", true));
		Start(b);
		Box_ClanSearch search = Box_ClanSearch.instance;
		search.Show();
		Assert.True(Until(() => Rows(search).Length == 2));
		search.inputFieldSearch.text = "lion";
		Tap(search.btnSearch);
		Assert.True(Until(() => Rows(search).Length == 1));
		Assert.Equal("Golden Lions", ((PR_Clan)Rows(search)[0]).name);
		search.inputFieldSearch.text = "eagle";
		Tap(search.btnSearch);
		// A search with no match empties the list and shows the no-clans message.
		Assert.True(Until(() => Rows(search).Length == 0 && Message() == "No clans exist yet!"));
		search.inputFieldSearch.text = "";
		// An empty search lists every clan again.
		Tap(search.btnSearch);
		Assert.True(Until(() => Rows(search).Length == 2));
	}

	[Fact]
	public void AJoinRequestShowsInTheOwnersRequestBoxesOnly()
	{
		JObject clan = MakeClan(false);
		// Put straight into the server state, as no game code sends a join request.
		server.ClanRequests.Add(new JObject { { "_id", "request1" }, { "clan_id", clan["_id"] }, { "player_id", b["_id"] } });
		Start(b);
		// Gives the request box time to appear, so its absence for B, a member who isn't the
		// owner, means something.
		Host.Run(1.5f);
		Assert.False(Shown(Box_CheckClanRequests.instance));

		Start(a);
		Assert.True(Until(() => Shown(Box_CheckClanRequests.instance)));
		// my_id carries the request's _id.
		Assert.Equal("request1", Rows(Box_CheckClanRequests.instance).Single().my_id);
		Box_ClanRequests requests = Box_ClanRequests.instance;
		requests.Show();
		Assert.True(Until(() => Rows(requests).Length == 1));
		Assert.IsType<PR_ClanRequest>(Rows(requests)[0]);
	}

	[Fact]
	public void LeavingAsksFirst()
	{
		JObject clan = MakeClan(true);
		Start(b);
		Box_ClanMy mine = MyClan();
		Tap(mine.btnLeave);
		Assert.True(Shown(UI_MessageBox.instance));
		Tap(UI_MessageBox.instance.btnCancel);
		Host.Run(0.5f);
		// Cancelling the confirmation sends nothing, so both members stay.
		Assert.Equal(2, clan["members"].Count());

		Tap(mine.btnLeave);
		Tap(UI_MessageBox.instance.btnOK);
		Assert.True(Until(() => Message() == "ID_ClanLeftMessage"));
		Assert.Equal(new[] { (string)a["_id"] }, clan["members"].Values<string>());
		Assert.Equal("", (string)b["clan_id"]);
		// After leaving, B has no clan, so the create box comes up.
		Assert.True(Shown(Box_CreateClan.instance));
	}

	[Fact]
	public void DestroyingAsksFirstAndTheClanGoesForEveryMember()
	{
		MakeClan(true);
		Start(a);
		Box_ClanMy mine = MyClan();
		Tap(mine.btnDestroyClan);
		Tap(UI_MessageBox.instance.btnCancel);
		Host.Run(0.5f);
		Assert.Single(server.Clans);

		Tap(mine.btnDestroyClan);
		Tap(UI_MessageBox.instance.btnOK);
		Assert.True(Until(() => Message() == "ID_ClanDestroyMessage"));
		Assert.Empty(server.Clans);
		// B's record is cleared on the server too, though B's program is not running.
		Assert.Equal("", (string)b["clan_id"]);
		Assert.Equal("", GlobalVariables.Player.clan_id);
		Assert.True(Shown(Box_CreateClan.instance));
	}
}
