/*
 * A scroller data record for the social timeline, filled from a server JSON object, plus static
 * request helpers for listing, reading, creating, editing, deleting, liking, sharing and
 * commenting on posts. SetData reads every field through PR_Utility, so absent keys leave empty
 * strings, empty lists or DateTime.MinValue instead of throwing. Every request adds app details
 * first. The single-post actions share SendAction, which adds the post id and at most one extra
 * field.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A record of the game's social timeline: a post, an activity on a post (a share) or a
	/// notification of one (a like, share or comment, wrapping the post in "post"). postid is the post
	/// that likes, shares and comments go to.
	/// </summary>
	public class PR_SocialPost : BaseEnhancedScrollerData {
		/// <summary>
		/// These nested shapes mirror the server's user and application objects. Their fields start
		/// empty so the UI can read them before any data arrives.
		/// </summary>
		public class SocialAvatar {
			public string small = string.Empty;
		}

		public class SocialUser {
			public string id = string.Empty;
			public string name = string.Empty;
			public SocialAvatar avatar = new SocialAvatar();
		}

		public class SocialApplication {
			public string name = string.Empty;
		}

		public string postid = string.Empty;
		public string text = string.Empty;
		public string activity_type = string.Empty;
		public string activity_description = string.Empty;
		/// <summary>
		/// Holds default(DateTime), the same as DateTime.MinValue, until SetData runs; after that
		/// it is in UTC, or DateTime.MinValue when the key is absent.
		/// </summary>
		public DateTime action_time;
		public List<string> liked_users = new List<string>();
		public List<string> shared_users = new List<string>();
		/// <summary>
		/// Kept as raw JSON so each comment's fields are read where they are shown.
		/// </summary>
		public JArray comments = new JArray();
		/// <summary>
		/// An empty object when the record has no "post" key.
		/// </summary>
		public JObject post = new JObject();
		public SocialUser user = new SocialUser();
		public SocialApplication application = new SocialApplication();

		public PR_SocialPost() : base() {
		}

		public PR_SocialPost(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			this.postid = PR_Utility.ParseString(data, "post_id");
			this.text = PR_Utility.ParseString(data, "text");
			this.activity_type = PR_Utility.ParseString(data, "activity_type");
			this.activity_description = PR_Utility.ParseString(data, "activity_description");
			this.action_time = PR_Utility.ParseDate(data, "action_time");
			// String ids arrive as JValues and are unwrapped by toList; numeric ids become their
			// text.
			this.liked_users = PR_Utility.ParseArray(data, "liked_users").toList<string>();
			this.shared_users = PR_Utility.ParseArray(data, "shared_users").toList<string>();
			this.comments = PR_Utility.ParseArray(data, "comments");
			this.post = PR_Utility.ParseHashtable(data, "post");
			// A missing user object parses to an empty JObject, so the nested reads below give
			// empty strings rather than failing.
			JObject jUser = PR_Utility.ParseHashtable(data, "user");
			this.user.id = PR_Utility.ParseString(jUser, "id");
			this.user.name = PR_Utility.ParseString(jUser, "name");
			// A missing avatar parses to an empty object as well, so small stays empty.
			this.user.avatar.small = PR_Utility.ParseString(PR_Utility.ParseHashtable(jUser, "avatar"), "small");
			this.application.name = PR_Utility.ParseString(PR_Utility.ParseHashtable(data, "application"), "name");
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Requests
		//////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// The records of these users, newest first: types "activity" (posts and shares, with "post"
		/// the posts alone) or "notifications".
		/// </summary>
		public static void GetSocialPosts(List<string> user_ids, string post_type, string types, string order_by, int order, int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			// Several ids go as one comma-joined value: ["7", "9"] becomes "7,9". user_ids must
			// not be null, because ToArray is called on it.
			data.Add ("user_ids", string.Join (",", user_ids.ToArray ()));
			data.Add ("post_type", post_type);
			data.Add ("types", types);
			data.Add ("order_by", order_by);
			data.Add ("order", order);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			Get ("/social_posts", data, callbackFunction);
		}

		/// <summary>
		/// Single-user form: it wraps the id in a one-element list, so the request it sends is the
		/// same.
		/// </summary>
		public static void GetSocialPosts(string user_id, string post_type, string types, string order_by, int order, int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			GetSocialPosts (new List<string> { user_id }, post_type, types, order_by, order, page_index, count_per_page, callbackFunction);
		}

		public static void GetPostDetails(string social_post_id, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("social_post_id", social_post_id);
			Get ("/social_post", data, callbackFunction);
		}

		public static void AddNewPost(string title, string text, string post_type, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("title", title);
			data.Add ("text", text);
			data.Add ("post_type", post_type);
			Post ("/social_post", data, callbackFunction);
		}

		public static void UpdatePost(string social_post_id, string title, string text, string post_type, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("social_post_id", social_post_id);
			data.Add ("title", title);
			data.Add ("text", text);
			data.Add ("post_type", post_type);
			Post ("/social_post/update", data, callbackFunction);
		}

		public static void DeletePost(string social_post_id, Func<WWW,int> callbackFunction = null) {
			// A null key makes SendAction send only the app details and the post id.
			SendAction ("/social_post/delete", social_post_id, null, null, callbackFunction);
		}

		/// <summary>
		/// bLike false takes the like back.
		/// </summary>
		public static void LikePost(string social_post_id, bool bLike, Func<WWW,int> callbackFunction = null) {
			// bLike goes into the form as a bool under "like", so taking a like back uses the same
			// endpoint.
			SendAction ("/social_post/like", social_post_id, "like", bLike, callbackFunction);
		}

		public static void SharePost(string social_post_id, string message, Func<WWW,int> callbackFunction = null) {
			SendAction ("/social_post/share", social_post_id, "message", message, callbackFunction);
		}

		public static void CommentPost(string social_post_id, string text, Func<WWW,int> callbackFunction = null) {
			SendAction ("/social_post/comment", social_post_id, "text", text, callbackFunction);
		}

		/// <summary>
		/// Adds app details first, then the post id, then the optional pair. Hashtable.Add throws
		/// if key equals "social_post_id" or any key already added by AddAppDetails.
		/// </summary>
		static void SendAction(string path, string social_post_id, string key, object value, Func<WWW,int> callbackFunction) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("social_post_id", social_post_id);
			if (key != null)
				data.Add (key, value);
			Post (path, data, callbackFunction);
		}
	}
}
