using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A friend request between two users: pending until the user asked answers it by asking back, then
	/// each is on the other's friends list.
	/// </summary>
	public class PR_Friend : PR_Resource {
		public string user_id_from = string.Empty;
		public string user_id_to = string.Empty;
		public string name_from = string.Empty;
		public string fb_id_from = string.Empty;
		public string status = string.Empty;

		public PR_Friend() : base() {
		}

		public PR_Friend(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			this.user_id_from = PR_Utility.ParseString(data, "user_id_from");
			this.user_id_to = PR_Utility.ParseString(data, "user_id_to");
			this.name_from = PR_Utility.ParseString(data, "name_from");
			this.fb_id_from = PR_Utility.ParseString(data, "fb_id_from");
			this.status = PR_Utility.ParseString(data, "status");
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Static
		//////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Asks a user (by user or player id) to be friends. The answer is the signed-in user, kept before
		/// the callback runs, as are those of RemoveFriend.
		/// </summary>
		public static void AddFriend(string user_id, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("user_id", user_id);
			Post ("/friend/add", data, PR_User.KeepUser (callbackFunction));
		}

		public static void RemoveFriend(string user_id, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("user_id", user_id);
			Post ("/friend/remove", data, PR_User.KeepUser (callbackFunction));
		}

		/// <summary>
		/// The pending requests to the signed-in user.
		/// </summary>
		public static void GetFriendRequests(Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			Get ("/friend/requests", data, callbackFunction);
		}

		/// <summary>
		/// The signed-in user's friends (users), or with accepted_only false also those asked.
		/// </summary>
		public static void GetFriendsList(bool accepted_only, int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("accepted_only", accepted_only);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			Get ("/friends", data, callbackFunction);
		}
	}

	/// <summary>
	/// A Facebook friend of the player, as the Graph API lists them (id, name).
	/// </summary>
	public class PR_FacebookFriend : PR_Resource {
		public string fb_id = string.Empty;
		public string name = string.Empty;

		public PR_FacebookFriend(JObject data) {
			this.fb_id = PR_Utility.ParseString(data, "id");
			this.name = PR_Utility.ParseString(data, "name");
		}
	}
}
