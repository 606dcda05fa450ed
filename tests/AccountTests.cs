// The account jobs (sign in, authorise the stored session, log out, my profile) through the game's own classes
// against the GameServer stand-in hosted here; plus PR_Resource's parsers.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using AldaRex;
using GameWebServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static TestUi;

/// <summary>
/// Drives the account jobs end to end: each test gives the game its settings through environment
/// variables and static fields, calls Boot.Start, then pumps frames with Host.RunUntil until a
/// condition holds or the time limit runs out. The constructor gives every test a fresh PlayerPrefs
/// folder, a fresh GameServer on a free port and cleared sign-in statics, and Dispose undoes them.
/// StoreSession signs in through the server's handler directly and writes the result where the game
/// keeps its session, so a test can start as a returning player without the login menu. The last
/// two tests call the parsers and the code converter directly, with no boot.
/// </summary>
public class AccountTests : IDisposable
{
	/// <summary>
	/// The identity the game signs in with; StoreSession uses it too, so the expected welcome text
	/// and player name both come from FbName.
	/// </summary>
	const string FbId = "4242", FbName = "Aung Aung";
	readonly GameServer server = new GameServer();
	/// <summary>
	/// A separate folder per test instance, so PlayerPrefs written by one test cannot reach
	/// another; Dispose deletes it.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), "account-tests-" + Guid.NewGuid().ToString("N"));

	public AccountTests()
	{
		Host.Reset();
		Directory.CreateDirectory(prefs);
		Environment.SetEnvironmentVariable("PREFS_DIR", prefs);
		Environment.SetEnvironmentVariable("FB_TEST_USER_ID", FbId);
		Environment.SetEnvironmentVariable("FB_TEST_USER_NAME", FbName);
		// A free port for every test, so repeated server starts don't collide; the server's Url
		// exists only after Start, so GAME_SERVER_URL is set after it.
		int port = FreePort();
		server.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		// Statics outlive a test in the same process, so they are cleared here; without this a
		// test could begin already authorised or signed out.
		PlayerPrefs.DeleteAll();
		GlobalVariables.bAuthorised = false;
		PR_User.bSignedOut = false;
		GlobalVariables.Player = null;
		GlobalVariables.User = null;
	}

	public void Dispose()
	{
		Host.Reset();
		PR_User.bSignedOut = false;
		server.Stop();
		// A delete that fails with IOException is ignored, so cleanup never fails a test that
		// passed.
		try { Directory.Delete(prefs, true); } catch (IOException) { }
	}

	// the menu up now is the main menu (MyMainMenu)
	static bool MainMenuIsUp()
	{
		Menu menu = Find<Menu>();
		return menu != null && menu.GetType().Name == "MyMainMenu";
	}

	// a session as an earlier sign-in leaves it stored on the device
	JObject StoreSession()
	{
		// Goes through server.Handle, not the game, so only the stored token, user and player JSON
		// and the life start time are in place when Boot.Start runs.
		Request request = new Request { Method = "POST", Path = "/user/login_facebook" };
		request.Params["fb_id"] = FbId;
		request.Params["fb_token"] = "token";
		request.Params["name"] = FbName;
		JObject data = (JObject)server.Handle(request)["data"];
		PR_Profile.AccessToken = (string)data["access_token"];
		PR_Profile.User = data["user"].ToString();
		PR_Profile.Player = data["player"].ToString();
		PlayerProfile.LifeStartTime = DateTime.UtcNow.ToString("o");
		return data;
	}

	[Fact]
	public void FirstStartReachesTheLoginMenuAndSignsIn()
	{
		Boot.Start();
		Assert.True(Host.RunUntil(() => Find<LoginMenu>() != null, 20));
		// The login menu is up but has not signed in yet; sign-in follows in later frames.
		Assert.False(PR_User.LoggedIn);

		// the login menu signs in as it comes up
		Assert.True(Host.RunUntil(() => GlobalVariables.bAuthorised, 20));
		Assert.True(PR_User.LoggedIn);
		Assert.Equal(FbName, PR_Player.Player.name);
		// One sign-in creates exactly one user on the server.
		Assert.Single(server.Users);
		Assert.Equal("Welcome " + FbName, Box_SSOLogin.instance.txtStatus.Text);
		Assert.True(Host.RunUntil(MainMenuIsUp, 10));
	}

	[Fact]
	public void StoredSessionIsAuthorisedAndWelcomesThePlayer()
	{
		StoreSession();
		Boot.Start();
		Assert.True(Host.RunUntil(() => GlobalVariables.bAuthorised, 20));
		Assert.Equal("Welcome " + FbName, Box_SSOLogin.instance.txtStatus.Text);
		// a player without a referral code is given one
		Assert.True(Host.RunUntil(() => !string.IsNullOrEmpty(GlobalVariables.Player.referral_code), 10));
		Assert.True(Host.RunUntil(MainMenuIsUp, 10));
		Assert.Null(Find<LoginMenu>());
	}

	[Fact]
	public void UnknownSessionClearsTheStoredUserAndGoesToTheLoginMenu()
	{
		JObject data = StoreSession();
		// With its sessions dropped on the server, the stored token is unknown, and the game must
		// reset the stored user and player to empty strings.
		server.ForgetSessions((string)data["user"]["_id"]);
		Boot.Start();
		Assert.True(Host.RunUntil(() => Find<LoginMenu>() != null, 20));
		Assert.False(GlobalVariables.bAuthorised);
		Assert.Equal(string.Empty, PR_Profile.User);
		Assert.Equal(string.Empty, PR_Profile.Player);
	}

	[Fact]
	public void BannedPlayerIsStoppedWithTheReason()
	{
		JObject data = StoreSession();
		// The server's player record is edited in place, so the next authorise call returns the
		// ban and its reason.
		JObject player = server.Players[(string)data["player"]["_id"]];
		player["banned"] = true;
		player["banned_reason"] = "Cheating";
		Boot.Start();
		// The test passes as soon as the message box text contains the ban reason.
		Assert.True(Host.RunUntil(() => UI_MessageBox.instance.txtMessage.Text.Contains("Cheating"), 20));
		Assert.False(GlobalVariables.bAuthorised);
		Assert.Null(Find<LoginMenu>());
	}

	[Fact]
	public void LoggingOutEndsTheSessionAndReturnsToTheLoginMenu()
	{
		string token = (string)StoreSession()["access_token"];
		Boot.Start();
		Assert.True(Host.RunUntil(() => GlobalVariables.bAuthorised, 20));

		// Calls the profile box's OK handler with the value 2, the path this test uses for logging
		// out; LoggedIn is already false before any frame runs.
		Box_ProfileDetails.instance.SendMessage("onMessageBoxOKClicked", 2);
		Assert.False(PR_User.LoggedIn);
		Assert.True(Host.RunUntil(() => Find<LoginMenu>() != null, 10));
		Request authorise = new Request { Method = "POST", Path = "/user/authorize" };
		authorise.Params["access_token"] = token;
		// The log-out reaches the server in later frames, so the check keeps asking until the old
		// token gets code 401.
		Assert.True(Host.RunUntil(() => (int)server.Handle(authorise)["code"] == 401, 10));

		// after a log out the login menu waits for its button
		Host.Run(3);
		Assert.False(PR_User.LoggedIn);
		Host.Click(Find<LoginMenu>().btnFacebook.gameObject);
		Assert.True(Host.RunUntil(() => GlobalVariables.bAuthorised && PR_User.LoggedIn, 20));
	}

	[Fact]
	public void MyProfileShowsAndRefreshesThePlayer()
	{
		JObject data = StoreSession();
		Boot.Start();
		Assert.True(Host.RunUntil(() => GlobalVariables.bAuthorised, 20));

		Box_MyProfile.instance.Show();
		Assert.Equal(FbName, Box_MyProfile.instance.txtName.Text);
		// Changes the name only on the server, so the new text can come only from the refresh
		// button's request.
		server.Players[(string)data["player"]["_id"]]["name"] = "Aung Aung 2";
		Host.Click(Box_MyProfile.instance.btnRefresh.gameObject);
		Assert.True(Host.RunUntil(() => Box_MyProfile.instance.txtName.Text == "Aung Aung 2", 10));
	}

	[Fact]
	public void ParsersReadTheDataTheCodeAndABrokenBody()
	{
		int code;
		// A body with code 200 gives its data object and sets code to 200.
		JObject player = PR_Resource.LoadJData("{\"code\":200,\"data\":{\"_id\":\"p1\",\"name\":\"A\",\"credits\":5}}", out code);
		Assert.Equal(200, code);
		Assert.Equal(5, new PR_Player(player).credits);
		Assert.Equal(2, PR_Resource.LoadJDataArray("{\"code\":200,\"data\":[{},{}]}", out code).Count);
		Assert.Equal(2, PR_Resource.LoadDataArray("{\"code\":200,\"data\":[1,2]}", out code).Count);

		// Error bodies still parse: LoadData returns non-null and LoadJDataArray an empty list,
		// and code carries the server's code.
		Assert.NotNull(PR_Resource.LoadData("{\"code\":401,\"message\":\"Unknown session\"}", out code));
		Assert.Equal(401, code);
		Assert.Empty(PR_Resource.LoadJDataArray("{\"code\":404,\"message\":\"No such path\"}", out code));
		Assert.Equal(404, code);

		// Text that is not JSON, or JSON cut short, gives null and code -1.
		Assert.Null(PR_Resource.LoadData("<html>502</html>", out code));
		Assert.Equal(-1, code);
		Assert.Null(PR_Resource.LoadJData("{\"code\":200,", out code));
		Assert.Equal(-1, code);
	}

	[Fact]
	public void ZawgyiAndUnicodeConvertBothWays()
	{
		// The same text in the two encodings; detection must tell them apart and the two
		// conversions must give each other back exactly.
		string zawgyi = "\u1031\u1000\u103A\u102C\u1004\u1039\u1038", unicode = "\u1000\u103B\u1031\u102C\u1004\u103A\u1038";
		Assert.Equal(EncodingType.Zawgyi, PR_CodeConverter.DetectEncoding(zawgyi));
		Assert.Equal(EncodingType.Unicode, PR_CodeConverter.DetectEncoding(unicode));
		Assert.Equal(unicode, PR_CodeConverter.ConvertZawgyiToUnicode(zawgyi));
		Assert.Equal(zawgyi, PR_CodeConverter.ConvertUnicodeToZawgyi(unicode));
	}
}
