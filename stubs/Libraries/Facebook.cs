// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in and sharing service that is not rebuilt.
// Login succeeds at once with a local test identity (FB_TEST_USER_ID / FB_TEST_USER_NAME, by default one
// derived from PREFS_DIR or the machine, so two clients differ), kept across runs like the SDK's cached token.
// The Graph API knows "me" (id and name) and "me/friends", the friends FB_TEST_FRIENDS names ("id:name,id:name";
// none by default). A share is posted (cancelled when FB_TEST_SHARE_CANCELLED is "1"); an app request goes to
// those friends (none: the dialog is closed, cancelled). Callbacks come on the next frame.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { IList<object> ResultList { get; } }
	public interface IShareResult : IResult { string PostId { get; } }
	public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		internal AccessToken(string userId, IEnumerable<string> permissions)
		{
			UserId = userId;
			TokenString = "test-token-" + userId;
			ExpirationTime = DateTime.UtcNow.AddDays(60);
			Permissions = permissions;
		}
	}

	class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public AccessToken AccessToken { get; set; }
		public IList<object> ResultList { get; set; }
		public string PostId { get; set; }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }

		public Result(object raw, string error = null, bool cancelled = false)
		{
			Error = error;
			Cancelled = cancelled;
			RawResult = error == null ? JsonConvert.SerializeObject(raw) : null;
			ResultDictionary = error == null ? JsonConvert.DeserializeObject<Dictionary<string, object>>(RawResult) : null;
			To = new string[0];
		}
	}

	public static class FB
	{
		const string TokenKey = "com.facebook.unity.test.user";

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		static string UserId
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("FB_TEST_USER_ID");
				if (!string.IsNullOrEmpty(id)) return id;
				string seed = Environment.GetEnvironmentVariable("PREFS_DIR") ?? Environment.MachineName;
				ulong hash = 14695981039346656037UL;
				foreach (char c in seed) hash = (hash ^ c) * 1099511628211UL;
				return "1000" + (hash % 10000000000UL).ToString("D10");
			}
		}

		static string UserName
		{
			get
			{
				string name = Environment.GetEnvironmentVariable("FB_TEST_USER_NAME");
				return string.IsNullOrEmpty(name) ? "Test User " + UserId.Substring(UserId.Length - 4) : name;
			}
		}

		static void Later<T>(FacebookDelegate<T> callback, T result) where T : IResult
		{
			if (callback != null) Host.Post(() => callback(result));
		}

		/// <summary>
		/// The SDK calls onHideUnity when one of its dialogs covers the game. Here it is never
		/// called, and authResponse is ignored.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			Host.Post(() =>
			{
				IsInitialized = true;
				if (PlayerPrefs.GetString(TokenKey, string.Empty) == UserId)
					AccessToken.CurrentAccessToken = new AccessToken(UserId, new[] { "public_profile" });
				if (onInitComplete != null) onInitComplete();
			});
		}

		/// <summary>
		/// The SDK logs an app activation event to Facebook here; this stub does nothing.
		/// </summary>
		public static void ActivateApp()
		{
		}

		/// <summary>
		/// Every requested permission is granted here with no dialog. In the SDK the player can
		/// cancel the login or decline permissions.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (!IsInitialized)
			{
				Later(callback, new Result(null, "FB.Init() has not been called"));
				return;
			}
			AccessToken token = new AccessToken(UserId, permissions ?? new[] { "public_profile" });
			AccessToken.CurrentAccessToken = token;
			PlayerPrefs.SetString(TokenKey, UserId);
			PlayerPrefs.Save();
			Debug.Log("FB: logged in as " + UserName + " (" + UserId + ")");
			Result result = new Result(new Dictionary<string, object> {
				{ "user_id", token.UserId }, { "access_token", token.TokenString }, { "permissions", token.Permissions } });
			result.AccessToken = token;
			Later(callback, result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			PlayerPrefs.DeleteKey(TokenKey);
			PlayerPrefs.Save();
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			string path = query.Split('?')[0].Trim('/');
			Result result;
			if (!IsLoggedIn)
				result = new Result(null, "An active access token must be used to query information about the current user.");
			else if (method == HttpMethod.GET && path == "me")
				result = new Result(new Dictionary<string, object> { { "id", UserId }, { "name", UserName } });
			else if (method == HttpMethod.GET && path == "me/friends")
			{
				List<object> friends = new List<object>();
				foreach (string friend in (Environment.GetEnvironmentVariable("FB_TEST_FRIENDS") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] idName = friend.Split(new[] { ':' }, 2);
					friends.Add(new Dictionary<string, object> { { "id", idName[0].Trim() }, { "name", idName.Length > 1 ? idName[1].Trim() : idName[0].Trim() } });
				}
				result = new Result(new Dictionary<string, object> {
					{ "data", friends }, { "summary", new Dictionary<string, object> { { "total_count", friends.Count } } } });
				result.ResultList = friends;
			}
			else
				result = new Result(null, "Unsupported request: " + method + " " + query);
			Later(callback, result);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			if (Environment.GetEnvironmentVariable("FB_TEST_SHARE_CANCELLED") == "1")
			{
				Debug.Log("FB: share dialog for " + contentURL + " closed without sharing");
				Later(callback, new Result(new Dictionary<string, object> { { "cancelled", true } }, null, true));
				return;
			}
			Result result = new Result(new Dictionary<string, object> { { "id", UserId + "_" + Guid.NewGuid().ToString("N").Substring(0, 10) } });
			result.PostId = (string)result.ResultDictionary["id"];
			Debug.Log("FB: shared " + contentURL + " as post " + result.PostId);
			Later(callback, result);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			// Here to, filters, excludeIds, maxRecipients, data and title are ignored, and the
			// request goes to every FB_TEST_FRIENDS id. The SDK instead opens a dialog that sends
			// to the given ids or to the friends the player picks.
			string[] friends = Array.ConvertAll((Environment.GetEnvironmentVariable("FB_TEST_FRIENDS") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries),
				friend => friend.Split(':')[0].Trim());
			if (friends.Length == 0)
			{
				Debug.Log("FB: app request dialog closed without sending");
				Later(callback, new Result(new Dictionary<string, object> { { "cancelled", true } }, null, true));
				return;
			}
			Result result = new Result(new Dictionary<string, object> { { "request", Guid.NewGuid().ToString("N").Substring(0, 15) }, { "to", friends } });
			result.RequestID = (string)result.ResultDictionary["request"];
			result.To = friends;
			Debug.Log("FB: app request sent to " + string.Join(",", friends));
			Later(callback, result);
		}
	}
}
