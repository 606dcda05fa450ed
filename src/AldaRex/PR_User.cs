using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A user account of the game's web server, and the session of the signed-in one: PR_User.User is
	/// read from the stored PR_Profile.User, the session is PR_Profile.AccessToken.
	/// </summary>
	public class PR_User : PR_Resource {
		public string userid = string.Empty;
		public string name = string.Empty;
		public string fb_id = string.Empty;
		public string player_id = string.Empty;
		public string country_code = string.Empty;
		public string userInGameName = string.Empty;
		public string subscribed_news_channels = string.Empty;
		public string ph_mpt = string.Empty;
		public string ph_ooredoo = string.Empty;
		public string ph_telenor = string.Empty;
		public string ph_mytel = string.Empty;
		public bool ph_mpt_verified = false;
		public bool ph_ooredoo_verified = false;
		public bool ph_telenor_verified = false;
		public JObject cover = new JObject();
		public JObject images = new JObject();
		public List<string> friends_list = new List<string>();

		static PR_User s_User = null;
		static string s_UserJson = null;

		/// <summary>
		/// The player logged out during this run (the login menu then waits for them to sign in).
		/// </summary>
		public static bool bSignedOut = false;

		// this request authorises the stored session
		bool bAuthorize = false;

		//////////////////////////////////////////////////////////////////////////////////
		// Constructor & Destructor
		//////////////////////////////////////////////////////////////////////////////////
		public PR_User() : base() {
		}

		public PR_User(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			if (data == null)
				return;
			this.userid = this.my_id;
			this.name = PR_Utility.ParseString(data, "name");
			this.userInGameName = this.name;
			this.fb_id = PR_Utility.ParseString(data, "fb_id");
			this.player_id = PR_Utility.ParseString(data, "player_id");
			this.country_code = PR_Utility.ParseString(data, "country_code");
			this.subscribed_news_channels = PR_Utility.ParseString(data, "subscribed_news_channels");
			this.ph_mpt = PR_Utility.ParseString(data, "ph_mpt");
			this.ph_ooredoo = PR_Utility.ParseString(data, "ph_ooredoo");
			this.ph_telenor = PR_Utility.ParseString(data, "ph_telenor");
			this.ph_mytel = PR_Utility.ParseString(data, "ph_mytel");
			this.ph_mpt_verified = PR_Utility.ParseBool(data, "ph_mpt_verified");
			this.ph_ooredoo_verified = PR_Utility.ParseBool(data, "ph_ooredoo_verified");
			this.ph_telenor_verified = PR_Utility.ParseBool(data, "ph_telenor_verified");
			this.cover = PR_Utility.ParseHashtable(data, "cover");
			this.images = PR_Utility.ParseHashtable(data, "images");
			this.friends_list = PR_Utility.ParseArray(data, "friends_list").toList<string>();
		}

		//////////////////////////////////////////////////////////////////////////////////
		// The signed-in user
		//////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// The signed-in user (null when none is stored); read again when the stored JSON changes.
		/// </summary>
		public static PR_User User {
			get {
				string json = PR_Profile.User;
				if (string.IsNullOrEmpty(json)) {
					s_User = null;
					s_UserJson = null;
					return null;
				}
				if (s_User == null || json != s_UserJson) {
					try {
						s_User = new PR_User(JObject.Parse(json));
					} catch (JsonException) {
						Debug.Log("The stored user can not be read");
						s_User = null;
					}
					s_UserJson = json;
				}
				return s_User;
			}
		}

		public static PR_User MyDetails {
			get { return User; }
		}

		public static PR_User PlayerProfile {
			get { return User; }
		}

		/// <summary>
		/// A session and its user are stored.
		/// </summary>
		public static bool LoggedIn {
			get { return !string.IsNullOrEmpty(PR_Profile.AccessToken) && User != null; }
		}

		public static string Locale {
			get { return PR_Profile.Locale; }
		}

		public static ArrayList FriendIDs {
			get { return ReadList(PR_Profile.FriendIDs); }
		}

		/// <summary>
		/// The games stored as played on this device (a JSON array of game records).
		/// </summary>
		public static ArrayList GamesPlayed {
			get {
				ArrayList games = new ArrayList();
				foreach (Hashtable game in ReadList(PR_Profile.GamesPlayed))
					games.Add(new PR_Game(JObject.FromObject(game)));
				return games;
			}
		}

		/// <summary>
		/// Whose posts the notifications show: the friends and the user.
		/// </summary>
		public static ArrayList arrNotificationProfileIDs {
			get {
				ArrayList ids = FriendIDs;
				if (User != null)
					ids.Add(User.my_id);
				return ids;
			}
		}

		public static bool IsFriend(string user_id) {
			return FriendIDs.Contains(user_id);
		}

		public static bool IsFriend(PR_User user) {
			return user != null && IsFriend(user.my_id);
		}

		public static bool IsBlocked(string user_id) {
			return ReadList(PR_Profile.BlocksList).Contains(user_id);
		}

		public static bool bSubscribedToNews(string category_id) {
			return User != null && !string.IsNullOrEmpty(category_id) && User.subscribed_news_channels.Contains(category_id);
		}

		/// <summary>
		/// Adds a news category to the user's subscribed_news_channels (the news that GetNews gives);
		/// the user that comes back is kept before the callback runs.
		/// </summary>
		public static void SubscribeNewsChannel(string category_news_id, Func<WWW,int> callbackFunction = null) {
			NewsChannel ("/user/news_channel/subscribe", category_news_id, callbackFunction);
		}

		public static void UnSubscribeNewsChannel(string category_news_id, Func<WWW,int> callbackFunction = null) {
			NewsChannel ("/user/news_channel/unsubscribe", category_news_id, callbackFunction);
		}

		static void NewsChannel(string path, string category_news_id, Func<WWW,int> callbackFunction) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("category_news_id", category_news_id);
			Post (path, data, KeepUser (callbackFunction));
		}

		static ArrayList ReadList(string json) {
			ArrayList list = MiniJSONL.jsonDecode(json) as ArrayList;
			return list != null ? list : new ArrayList();
		}

		/// <summary>
		/// Keeps the user and the player of a 200 answer {user, player[, access_token]}.
		/// </summary>
		static void StoreSession(JObject data) {
			string token = PR_Utility.ParseString(data, "access_token");
			if (!string.IsNullOrEmpty(token)) {
				PR_Profile.AccessToken = token;
				bSignedOut = false;
			}
			JObject user = PR_Utility.ParseHashtable(data, "user");
			if (user.Count > 0)
				StoreUser(user);
			JObject player = PR_Utility.ParseHashtable(data, "player");
			if (player.Count > 0)
				PR_Profile.Player = player.ToString(Formatting.None);
			GlobalVariables.User = User;
			GlobalVariables.Player = PR_Player.Player;
		}

		/// <summary>
		/// Keeps the signed-in user, and its friends and blocked users for IsFriend and IsBlocked.
		/// </summary>
		static void StoreUser(JObject user) {
			PR_Profile.User = user.ToString(Formatting.None);
			PR_Profile.FriendIDs = PR_Utility.ParseArray(user, "friends_list").ToString(Formatting.None);
			PR_Profile.BlocksList = PR_Utility.ParseArray(user, "blocks_list").ToString(Formatting.None);
			GlobalVariables.User = User;
		}

		/// <summary>
		/// A callback for requests answered with the signed-in user: a 200 answer's user is kept before
		/// the caller's callback runs.
		/// </summary>
		public static Func<WWW,int> KeepUser(Func<WWW,int> callbackFunction) {
			PR_User instance = new PR_User();
			instance.callerCallback = callbackFunction;
			return instance.callbackKeepUser;
		}

		int callbackKeepUser(WWW www) {
			if (string.IsNullOrEmpty (www.error)) {
				int statusCode = -1;
				JObject user = LoadJData (www.text, out statusCode);
				if (user != null && statusCode == HTTP_OK)
					StoreUser (user);
			}
			if (callerCallback != null) {
				callerCallback.Invoke (www);
			}
			return 0;
		}

		static void ClearSession() {
			PR_Profile.AccessToken = string.Empty;
			PR_Profile.User = string.Empty;
			PR_Profile.Player = string.Empty;
			GlobalVariables.bAuthorised = false;
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Requests
		//////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Signs in with a Facebook identity: the server registers the account on its first sign-in
		/// and opens a session. On 200 the session, user and player are stored before the callback.
		/// </summary>
		public static void LoginWithFacebook(string fb_id, string fb_token, string name, Func<WWW,int> callbackFunction = null) {
			PR_User instance = new PR_User();
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("fb_id", fb_id);
			data.Add ("fb_token", fb_token);
			data.Add ("name", name);
			instance.callerCallback = callbackFunction;
			Post ("/user/login_facebook", data, instance.callbackSession);
		}

		/// <summary>
		/// Asks the server whether the stored session is still good: 200 (the user and the player come
		/// back and are stored), 401/402 (unknown or expired session), other codes (the account is
		/// banned; the player with its banned_reason comes back).
		/// </summary>
		public static void Authorize(Func<WWW,int> callbackFunction = null) {
			PR_User instance = new PR_User();
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			instance.callerCallback = callbackFunction;
			instance.bAuthorize = true;
			Post ("/user/authorize", data, instance.callbackSession);
		}

		/// <summary>
		/// Ends the session: the stored session, user and player are cleared at once and the server is
		/// told; when it has answered, everyone hears that no user is authorised any more, then the
		/// callback runs.
		/// </summary>
		public static void Logout(Func<WWW,int> callbackFunction = null) {
			PR_User instance = new PR_User();
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			ClearSession ();
			bSignedOut = true;
			instance.callerCallback = callbackFunction;
			Post ("/user/logout", data, instance.callbackLogout);
		}

		public static void RefreshUserData() {
			PR_User instance = new PR_User();
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			Get ("/user", data, instance.callbackUser);
		}

		/// <summary>
		/// Users whose name holds the text (or, with partial false, is the text), a page at a time.
		/// </summary>
		public static void FindUser(string text, bool partial, int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("text", text);
			data.Add ("partial", partial);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			Get ("/users/find", data, callbackFunction);
		}

		/// <summary>
		/// Blocks a user: their table chat lines are dropped. Answered with the signed-in user, kept before
		/// the callback runs (as for RemoveBlockUser).
		/// </summary>
		public static void BlockUser(string user_id, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("user_id", user_id);
			Post ("/user/block", data, KeepUser (callbackFunction));
		}

		public static void RemoveBlockUser(string user_id, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("user_id", user_id);
			Post ("/user/block/remove", data, KeepUser (callbackFunction));
		}

		public static void GetBlockedUsers(int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			Get ("/user/blocked_users", data, callbackFunction);
		}

		/// <summary>
		/// Asks the server to send a verification code by SMS to the phone number.
		/// </summary>
		public static void RequestVerificationCode(string phone_num, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("phone_num", phone_num);
			Post ("/user/phone/verification_code", data, callbackFunction);
		}

		/// <summary>
		/// Sends the code that came by SMS; on 200 the number is the user's verified number for its carrier
		/// and the answer is the user.
		/// </summary>
		public static void VerifyPhoneNumber(string phone_num, string code, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("phone_num", phone_num);
			data.Add ("code", code);
			Post ("/user/phone/verify", data, callbackFunction);
		}

		int callbackSession(WWW www) {
			if (string.IsNullOrEmpty (www.error)) {
				int statusCode = -1;
				JObject data = LoadJData (www.text, out statusCode);
				if (data != null && statusCode == HTTP_OK) {
					StoreSession (data);
					if (bAuthorize && PR_Player.Player != null)
						Debug.Log ("Authorised : " + PR_Player.Player.name + " (player " + PR_Player.ID + ")");
				} else if (data != null && statusCode != 401 && statusCode != 402) {
					// a refused account: its player carries the reason
					JObject player = PR_Utility.ParseHashtable (data, "player");
					if (player.Count > 0)
						GlobalVariables.Player = new PR_Player (player);
				}
			}
			if (callerCallback != null) {
				callerCallback.Invoke (www);
			}
			return 0;
		}

		int callbackLogout(WWW www) {
			PR_Events.FireUserAuthorisedEvent (false);
			if (callerCallback != null) {
				callerCallback.Invoke (www);
			}
			return 0;
		}

		int callbackUser(WWW www) {
			if (string.IsNullOrEmpty (www.error)) {
				int statusCode = -1;
				JObject user = LoadJData (www.text, out statusCode);
				if (user != null && statusCode == HTTP_OK) {
					StoreUser (user);
					PR_Events.FireUserRefreshEvent (true);
				}
			}
			return 0;
		}
	}
}
