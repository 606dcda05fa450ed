// Social posts and news through the dashboard's tabs and boxes, against the GameServer and PhotonServer stand-ins
// hosted here. Two players who are friends (on the server) use the program in turn: each turn is a start of the
// program with that player's device (prefs) and stored session.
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
using static TestUi;

/// <summary>
/// Runs social and news scenarios end to end, each test booting the program as one of two signed-in
/// friends, driving dashboard tabs and boxes through the host loop, and checking both the shown
/// text and the server's records. The constructor starts the web and realtime servers, points the
/// program at them through environment variables, signs both players in and makes them friends of
/// each other on the server. As switches players by tearing the running program down and starting
/// it again with that player's prefs folder, so what one turn did reaches the next only through the
/// server. Dispose disconnects, resets the host, stops both servers and deletes the prefs folders.
/// </summary>
public class SocialTests : IDisposable
{
	class Player
	{
		/// <summary>
		/// Prefs is this player's own folder under dir; it becomes PREFS_DIR, so each player's
		/// stored session stays apart from the other's.
		/// </summary>
		public string FbId, Name, UserId, Prefs;
	}

	readonly GameServer server = new GameServer();
	/// <summary>
	/// Start returns the server itself, which lets it start as a field initializer; its Port is
	/// read later for PHOTON_SERVER.
	/// </summary>
	readonly PhotonServer.Server photon = new PhotonServer.Server(0) { Quiet = true }.Start();
	/// <summary>
	/// A fresh name per test instance, so runs never share or inherit prefs folders.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "social-tests-" + Guid.NewGuid().ToString("N"));
	readonly Player A, B;

	public SocialTests()
	{
		int port = FreePort();
		server.Start(port);
		// Set before any Boot.Start, because the program reads these variables to find the servers
		// it talks to.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
		A = SignIn("7001", "Ma Ma");
		B = SignIn("7002", "Ko Ko");
		// Friendship is written straight into the server's user records, after both sign-ins,
		// since each side needs the other's id; the friends timeline and notifications rely on it.
		server.Users[A.UserId]["friends_list"] = new JArray(B.UserId);
		server.Users[B.UserId]["friends_list"] = new JArray(A.UserId);
	}

	public void Dispose()
	{
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		server.Stop();
		photon.Stop();
		// An IOException here is swallowed, so a folder still held open cannot fail a test whose
		// assertions already passed.
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}

	// a player who signed in on their own device earlier (the session stored in its prefs)
	Player SignIn(string fbId, string name)
	{
		Player p = new Player { FbId = fbId, Name = name, Prefs = Path.Combine(dir, fbId) };
		// The request goes straight to the server's handler, with no network, and its answer
		// carries the token, user and player that a sign-in on the device would have stored.
		Request request = new Request { Method = "POST", Path = "/user/login_facebook" };
		request.Params["fb_id"] = fbId;
		request.Params["fb_token"] = "token";
		request.Params["name"] = name;
		JObject data = (JObject)server.Handle(request)["data"];
		p.UserId = (string)data["user"]["_id"];
		Directory.CreateDirectory(p.Prefs);
		// PREFS_DIR must point at this player's folder before the PR_Profile and PlayerProfile
		// writes below, so the stored session lands on this player's device.
		Environment.SetEnvironmentVariable("PREFS_DIR", p.Prefs);
		PR_Profile.AccessToken = (string)data["access_token"];
		PR_Profile.User = data["user"].ToString();
		PR_Profile.Player = data["player"].ToString();
		PlayerProfile.LifeStartTime = DateTime.UtcNow.ToString("o");
		return p;
	}

	// a start of the program on the player's device, up to the main menu
	void As(Player p)
	{
		// The previous turn's realtime connection is closed before the reset, so the new start
		// begins disconnected.
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		Environment.SetEnvironmentVariable("PREFS_DIR", p.Prefs);
		Environment.SetEnvironmentVariable("FB_TEST_USER_ID", p.FbId);
		Environment.SetEnvironmentVariable("FB_TEST_USER_NAME", p.Name);
		// These are cleared so the new start signs in again rather than reusing the previous
		// player's user and player.
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.User = null;
		GlobalVariables.bUpdatedChecked = false;
		Boot.Start();
		// The main menu alone is not enough: the wait also needs the update check done, so later
		// taps do not race the start-up.
		Assert.True(Host.RunUntil(() => Find<MyMainMenu>() != null && GlobalVariables.bUpdatedChecked, 30));
	}

	// the dashboard shown on a tab (what the tab's button does: switches the other tabs off and this one on), a
	// frame later, when the player sees it
	internal static T Tab<T>() where T : Component
	{
		Box_Dashboard.instance.Show();
		// Every box, inactive ones included, is switched off first, so exactly one tab is active,
		// as the tab buttons leave it.
		foreach (DashboardBox box in Box_Dashboard.instance.GetComponentsInChildren<DashboardBox>(true))
			box.gameObject.SetActive(false);
		T tab = Box_Dashboard.instance.GetComponentInChildren<T>(true);
		tab.gameObject.SetActive(true);
		// One step lets the tab's activation code run, so its list request has started by the time
		// the tab is returned.
		Host.Step();
		return tab;
	}

	// the rows a list tab shows once its list has come
	static T[] Rows<T>(DashboardBox tab, int count) where T : Component
	{
		// The wait is on the exact row count, so a list still arriving fails here rather than in a
		// later lookup; the extra step lets the rows fill in their text.
		Assert.True(Host.RunUntil(() => tab.scroller.GetComponentsInChildren<T>().Length == count, 10));
		Host.Step();
		return tab.scroller.GetComponentsInChildren<T>();
	}

	static void Tap(UI_Button button)
	{
		Host.Click(button.gameObject);
	}

	// the message box up with this message (then closed with OK)
	static void Says(string message)
	{
		// The text must match too, so an earlier or other message box does not count as this one.
		Assert.True(Host.RunUntil(() => Shown(UI_MessageBox.instance) && UI_MessageBox.instance.txtMessage.Text == message, 10));
		Tap(UI_MessageBox.instance.btnOK);
	}

	static void Write(string title, string details)
	{
		Box_NewPost.instance.inputFieldTitle.text = title;
		Box_NewPost.instance.inputFieldPostDetails.text = details;
		Tap(Box_NewPost.instance.btnSubmit);
	}

	static string Status(Component row)
	{
		// Only rows derived from EnhancedScrollerCellViewItem have txtStatus; any other component
		// throws InvalidCastException.
		return ((EnhancedScrollerCellViewItem)row).txtStatus.Text;
	}

	[Fact]
	public void APostIsLikedAndCommentedByAFriendAndTheAuthorIsNotified()
	{
		As(A);
		Box_NewPost.instance.Show();
		// The checks come in order: an empty title is reported first, then empty details, and only
		// a full post is created.
		Write("", "Shwe Dagon at night");
		Says("ID_PostTitleNeed");
		Write("Trip", "");
		Says("ID_PostDetailsNeed");
		Write("Trip", "Shwe Dagon at night");
		Says("ID_PostCreated");
		// A created post closes the new-post box.
		Assert.False(Shown(Box_NewPost.instance));

		As(B);
		Box_FriendsTimeline timeline = Tab<Box_FriendsTimeline>();
		PR_TimelineItem row = Rows<PR_TimelineItem>(timeline, 1)[0];
		Assert.Equal("Trip\nShwe Dagon at night", row.txtTitle.Text);
		// The row's shown title is the post title and details joined by a newline.
		Tap(row.btnLike);
		// the count and label change before the server answers
		Assert.Equal("1 likes 0 shares 0 comments", Status(row));
		Assert.Equal("Liked", row.btnLike.txtLabel.Text);
		// Each tap waits the busy indicator out, so the request it sent is answered before the
		// next tap.
		Assert.True(Host.RunUntil(() => !Shown(BusyIndicatorBox.instance), 10));
		Tap(row.btnComment);
		Assert.True(Host.RunUntil(() => Shown(Box_Comments.Instance) && !Shown(BusyIndicatorBox.instance), 10));
		Tap(Box_Comments.Instance.btnSubmit);
		Says("Please type your comment");
		Box_Comments.Instance.inputFieldText.text = "Beautiful";
		Tap(Box_Comments.Instance.btnSubmit);
		Says("ID_CommentCreated");

		As(A);
		Box_Notifications notifications = Tab<Box_Notifications>();
		// Two notices: one for the like and one for the comment.
		NotificationItem[] notices = Rows<NotificationItem>(notifications, 2);
		Assert.Contains(notices, n => n.txtTitle.Text.StartsWith("Ko Ko liked Ma Ma's post"));
		Tap(notices.First(n => n.txtTitle.Text.StartsWith("Ko Ko commented")).btnNotification);
		Box_SocialPostDetails details = Box_SocialPostDetails.Instance;
		// The counts come from the server once the details load: 1 like from before and 1 comment.
		Assert.True(Host.RunUntil(() => details.txtStatus.Text == "1 likes 0 shares 1 comments", 10));
		Assert.Equal("Shwe Dagon at night", details.txtDescription.Text);
		Tap(details.btnComment);
		Assert.True(Host.RunUntil(() => Box_Comments.Instance.spawnPoint.GetComponentsInChildren<CommentItem>().Length == 1, 10));
		Assert.Equal("Beautiful", Box_Comments.Instance.spawnPoint.GetComponentInChildren<CommentItem>().txtComment.Text);
	}

	[Fact]
	public void AFriendSharesOnceAndTheAuthorEditsThenDeletesThePost()
	{
		// the post that a table game writes on a big hand
		As(A);
		// The new post is saved on the server without any box shown; the wait is on the server's
		// record count.
		PR_SocialPost.AddNewPost("Show", "Ma Ma won 5,000 with a straight", "post");
		Assert.True(Host.RunUntil(() => server.SocialPosts.Count == 1, 10));

		As(B);
		PR_TimelineItem row = Rows<PR_TimelineItem>(Tab<Box_FriendsTimeline>(), 1)[0];
		// a like taken back in the same view shows the count before it, in the row and in the details
		Tap(row.btnLike);
		Assert.True(Host.RunUntil(() => !Shown(BusyIndicatorBox.instance), 10));
		Tap(row.btnLike);
		Assert.Equal("0 likes 0 shares 0 comments", Status(row));
		Assert.True(Host.RunUntil(() => !Shown(BusyIndicatorBox.instance), 10));
		Tap(row.btnItem);
		Box_SocialPostDetails details = Box_SocialPostDetails.Instance;
		Assert.True(Host.RunUntil(() => details.txtStatus.Text == "0 likes 0 shares 0 comments", 10));
		Tap(details.btnLike);
		Assert.True(Host.RunUntil(() => !Shown(BusyIndicatorBox.instance), 10));
		Tap(details.btnLike);
		Assert.Equal("0 likes 0 shares 0 comments", details.txtStatus.Text);
		Assert.True(Host.RunUntil(() => !Shown(BusyIndicatorBox.instance), 10));
		Tap(details.btnShare);
		Assert.True(Host.RunUntil(() => !Shown(BusyIndicatorBox.instance), 10));
		Tap(details.btnShare);
		Says("ID_AlreadyShared");
		// Two share taps leave exactly one share activity on the server; the second is refused
		// with a message.
		Assert.Single(server.SocialPosts, r => (string)r["activity_type"] == "activity_share");

		As(A);
		Box_Timeline timeline = Tab<Box_Timeline>();
		row = Rows<PR_TimelineItem>(timeline, 1)[0];
		// The author's own timeline shows the friend's single share in the post's counts.
		Assert.Equal("0 likes 1 shares 0 comments", Status(row));
		Tap(row.btnMore);
		Assert.True(Shown(Box_TimelineMore.Instance));
		Tap(Box_TimelineMore.Instance.btnEdit);
		Assert.Equal("Ma Ma won 5,000 with a straight", Box_NewPost.instance.inputFieldPostDetails.text);
		Write("Show", "Ma Ma won 6,000 with a straight");
		Says("ID_PostUpdated");
		// Showing the tab again refreshes it; the same row object is expected to get the edited
		// text.
		Tab<Box_Timeline>();
		Assert.True(Host.RunUntil(() => row.txtTitle.Text == "Show\nMa Ma won 6,000 with a straight", 10));
		Tap(row.btnMore);
		Tap(Box_TimelineMore.Instance.btnDelete);
		Says("ID_PostDeleted");

		As(B);
		Box_FriendsTimeline friends = Tab<Box_FriendsTimeline>();
		// After the delete, the friend's timeline is empty, so the empty-list message shows and no
		// rows remain.
		Says("ID_NoSocialPosts");
		Assert.Empty(friends.scroller.GetComponentsInChildren<PR_TimelineItem>());
	}

	[Fact]
	public void AnEmptyNotificationListSaysSoAndOKGoesToTheSocialsTab()
	{
		As(A);
		Tab<Box_Notifications>();
		Says("ID_NoSocialPosts");
		// OK on the empty notifications message switches the dashboard to the Socials tab and
		// keeps it shown.
		Assert.Equal(DashboarTabType.Socials, Box_Dashboard.instance.curTab);
		Assert.True(Shown(Box_Dashboard.instance));
	}

	[Fact]
	public void NewsTabsListTheirArticlesAndAnArticleOpens()
	{
		As(A);
		// All news lists four articles; the local and international tabs split them two and two.
		Assert.Equal(4, Rows<NewsItem>(Tab<Box_AllNews>(), 4).Length);
		NewsItem[] local = Rows<NewsItem>(Tab<Box_LocalNews>(), 2);
		Assert.Equal(new[] { "New market opens in Mandalay", "Yangon United win the league" }, local.Select(n => n.txtName.text));
		NewsItem[] international = Rows<NewsItem>(Tab<Box_InternationalNews>(), 2);
		Assert.Equal("Film festival opens", international[0].txtName.text);
		Assert.Equal("Entertainment", international[0].txtCategory.text);

		Tap(international[0].btnMore);
		Assert.False(Shown(Box_Dashboard.instance));
		Assert.True(Shown(Box_NewsDetails.instance));
		Assert.Equal("Film festival opens", Box_NewsDetails.instance.txtTitle.text);
		Assert.Equal("posted by :News desk", Box_NewsDetails.instance.txtAuthor.text);
		// The expected date is formatted with the current culture, as the details box formats it,
		// so the check does not depend on the machine's locale.
		Assert.Equal(new DateTime(2026, 12, 4).ToShortDateString(), Box_NewsDetails.instance.txtDate.text);
		// back on the dashboard, the tab shown comes back without a reload (which the flag skipped)
		Box_NewsDetails.instance.SendMessage("onBack");
		Assert.True(Shown(Box_Dashboard.instance));
		// The flag that skipped the reload is cleared again once the dashboard is back.
		Assert.False(GlobalVariables.bDontRefresh);
	}

	[Fact]
	public void OnlyTheSubscribedCategoriesArticlesAreListed()
	{
		As(A);
		Box_CustomiseNews customise = Tab<Box_CustomiseNews>();
		Assert.True(Host.RunUntil(() => customise.parentItems.GetComponentsInChildren<NewsCategoryItem>().Length == 3, 10));
		Host.Step();
		NewsCategoryItem[] categories = customise.parentItems.GetComponentsInChildren<NewsCategoryItem>();
		NewsCategoryItem sports = categories.First(c => c.txtName.text == "Sports");
		NewsCategoryItem business = categories.First(c => c.txtName.text == "Business");
		Tap(sports.btnCheck);
		Assert.True(sports.objChecked.activeSelf);
		// Each tap saves the subscription list to the server; the wait is for that saved,
		// comma-separated list to change before the next tap.
		Assert.True(Host.RunUntil(() => PR_User.User.subscribed_news_channels.Length > 0, 10));
		Tap(business.btnCheck);
		Assert.True(Host.RunUntil(() => PR_User.User.subscribed_news_channels.Split(',').Length == 2, 10));
		// With two categories subscribed, three of the four articles are listed.
		Assert.Equal(3, Rows<NewsItem>(Tab<Box_AllNews>(), 3).Length);

		customise = Tab<Box_CustomiseNews>();
		Assert.True(Host.RunUntil(() => !Shown(BusyIndicatorBox.instance), 10));
		sports = customise.parentItems.GetComponentsInChildren<NewsCategoryItem>().First(c => c.txtName.text == "Sports");
		Assert.True(sports.objChecked.activeSelf);
		Tap(sports.btnCheck);
		Assert.False(sports.objChecked.activeSelf);
		// Unchecking one category leaves one entry, and the list then holds only that category's
		// single article.
		Assert.True(Host.RunUntil(() => PR_User.User.subscribed_news_channels.Split(',').Length == 1, 10));
		Box_AllNews all = Tab<Box_AllNews>();
		Assert.True(Host.RunUntil(() => all.scroller.GetComponentsInChildren<NewsItem>().Select(n => n.txtName.text)
			.SequenceEqual(new[] { "New market opens in Mandalay" }), 10));
	}
}
