using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A clan of the game's web server: name, logo, the funds its members donated and its members. The
	/// signed-in player's clan is the one of their session; its last answer is kept in PR_Profile.Clan.
	/// The requests that change the signed-in player (their clan or balances) get the changed player back
	/// as "player", which is stored and announced before the caller's callback runs.
	/// </summary>
	public class PR_Clan : PR_Resource {
		public string name = string.Empty;
		public string logo_type = string.Empty;
		public string owner_id = string.Empty;
		public long credits = 0;
		public long gems = 0;
		public bool active = false;
		public JArray members = new JArray();

		public PR_Clan() : base() {
		}

		public PR_Clan(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			if (data == null)
				return;
			this.name = PR_Utility.ParseString(data, "name");
			this.logo_type = PR_Utility.ParseString(data, "logo_type");
			this.owner_id = PR_Utility.ParseString(data, "owner_id");
			this.credits = PR_Utility.ParseLong(data, "credits");
			this.gems = PR_Utility.ParseLong(data, "gems");
			this.active = PR_Utility.ParseBool(data, "active");
			this.members = PR_Utility.ParseArray(data, "members");
		}

		/// <summary>
		/// Whether the signed-in player owns the clan last read (PR_Profile.Clan).
		/// </summary>
		public static bool IsPlayerTheOwner {
			get {
				string json = PR_Profile.Clan;
				if (string.IsNullOrEmpty(json))
					return false;
				PR_Clan clan = new PR_Clan(JObject.Parse(json));
				return clan.owner_id != string.Empty && clan.owner_id == PR_Player.ID;
			}
		}

		/// <summary>
		/// A new clan owned by the signed-in player; price is paid in credits (bIsCredits) or gems.
		/// </summary>
		public static void CreateNewClan(string name, string description, string logo_type, int price, bool bIsCredits, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("name", name);
			data.Add ("description", description);
			data.Add ("logo_type", logo_type);
			data.Add ("price", price);
			data.Add ("is_credits", bIsCredits);
			SendUpdate ("/clan/create", data, callbackFunction);
		}

		public static void GetClanInfo(Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			Get ("/clan", data, callbackFunction);
		}

		public static void GetClanMessages(Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			Get ("/clan/messages", data, callbackFunction);
		}

		public static void CreateNewClanMessage(string message, string sticker_id, string sticker_url, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("message", message);
			data.Add ("sticker_id", sticker_id);
			data.Add ("sticker_url", sticker_url);
			Post ("/clan/message", data, callbackFunction != null ? callbackFunction : new PR_Clan ().callBackDefault);
		}

		public static void DonateToClan(int credits, int gems, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("credits", credits);
			data.Add ("gems", gems);
			SendUpdate ("/clan/donate", data, callbackFunction);
		}

		/// <summary>
		/// The clan's credits and gems shared out among its members (the owner only).
		/// </summary>
		public static void DistributeToClanMembers(Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			SendUpdate ("/clan/distribute", data, callbackFunction);
		}

		public static void DestroyClan(Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			SendUpdate ("/clan/destroy", data, callbackFunction);
		}

		public static void LeaveClan(Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			SendUpdate ("/clan/leave", data, callbackFunction);
		}

		public static void GetAllClans(int page_index = 0, int count_per_page = 10, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			Get ("/clans", data, callbackFunction);
		}

		/// <summary>
		/// The clans whose name holds text.
		/// </summary>
		public static void FindClans(string text, int page_index = 0, int count_per_page = 10, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("text", text);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			Get ("/clans/find", data, callbackFunction);
		}

		/// <summary>
		/// The players of the signed-in player's clan.
		/// </summary>
		public static void GetClanMembers(Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			Get ("/clan/members", data, callbackFunction);
		}

		/// <summary>
		/// The requests to join the clan that the signed-in player owns.
		/// </summary>
		public static void GetClanRequests(Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			Get ("/clan/requests", data, callbackFunction);
		}

		static void SendUpdate(string path, Hashtable data, Func<WWW,int> callbackFunction) {
			PR_Clan instance = new PR_Clan ();
			instance.callerCallback = callbackFunction;
			Post (path, data, instance.callBackUpdatePlayer);
		}

		int callBackUpdatePlayer(WWW www) {
			if (string.IsNullOrEmpty (www.error)) {
				int statusCode = -1;
				LoadJData (www.text, out statusCode);
				if (statusCode == HTTP_OK) {
					JObject player = JObject.Parse (www.text) ["player"] as JObject;
					if (player != null) {
						PR_Profile.Player = player.ToString (Newtonsoft.Json.Formatting.None);
						GlobalVariables.Player = PR_Player.Player;
						PR_Events.FirePlayerRefreshEvent (true);
					}
				}
			}
			if (callerCallback != null) {
				callerCallback.Invoke (www);
			}
			return 0;
		}
	}
}
