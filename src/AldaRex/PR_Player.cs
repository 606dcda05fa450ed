using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A player record of the game's web server (balances, profile, custom data). PR_Player.Player is
	/// the signed-in player, read from the stored PR_Profile.Player.
	/// </summary>
	public class PR_Player : PR_PlayerBase {
		public string user_id = string.Empty;
		public string name = string.Empty;
		public string fb_id = string.Empty;
		public string country_code = string.Empty;
		public string status_message = string.Empty;
		public string referral_code = string.Empty;
		public string referee_code = string.Empty;
		public string role = string.Empty;
		public string clan_id = string.Empty;
		public string tournament_id = string.Empty;
		public string banned_reason = string.Empty;
		public string player_name_from = string.Empty;

		public long credits = 0;
		public long gems = 0;
		public long money_points = 0;
		public long tickets = 0;
		public long exp = 0;
		public long bank_credits = 0;
		public long bank_gems = 0;
		public long temporary_credits = 0;
		public long temporary_gems = 0;

		public JObject key_value_data = new JObject();
		public JObject custom_data = new JObject();
		public JObject clan_info = new JObject();
		public JObject referee_player = new JObject();
		public JArray items = new JArray();
		public System.Collections.Generic.List<string> sellable_item_ids = new System.Collections.Generic.List<string>();

		/// <summary>
		/// The JSON that this record was read from.
		/// </summary>
		JObject m_Data = new JObject();

		static PR_Player s_Player = null;
		static string s_PlayerJson = null;

		//////////////////////////////////////////////////////////////////////////////////
		// Constructor & Destructor
		//////////////////////////////////////////////////////////////////////////////////
		public PR_Player() : base() {
		}

		public PR_Player(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			if (data == null)
				return;
			m_Data = data;
			this.user_id = PR_Utility.ParseString(data, "user_id");
			this.name = PR_Utility.ParseString(data, "name");
			this.fb_id = PR_Utility.ParseString(data, "fb_id");
			this.country_code = PR_Utility.ParseString(data, "country_code");
			this.status_message = PR_Utility.ParseString(data, "status_message");
			this.referral_code = PR_Utility.ParseString(data, "referral_code");
			this.referee_code = PR_Utility.ParseString(data, "referee_code");
			this.role = PR_Utility.ParseString(data, "role");
			this.clan_id = PR_Utility.ParseString(data, "clan_id");
			this.tournament_id = PR_Utility.ParseString(data, "tournament_id");
			this.banned_reason = PR_Utility.ParseString(data, "banned_reason");
			this.player_name_from = PR_Utility.ParseString(data, "player_name_from");
			this.credits = PR_Utility.ParseLong(data, "credits");
			this.gems = PR_Utility.ParseLong(data, "gems");
			this.money_points = PR_Utility.ParseLong(data, "money_points");
			this.tickets = PR_Utility.ParseLong(data, "tickets");
			this.exp = PR_Utility.ParseLong(data, "exp");
			this.bank_credits = PR_Utility.ParseLong(data, "bank_credits");
			this.bank_gems = PR_Utility.ParseLong(data, "bank_gems");
			this.temporary_credits = PR_Utility.ParseLong(data, "temporary_credits");
			this.temporary_gems = PR_Utility.ParseLong(data, "temporary_gems");
			this.key_value_data = PR_Utility.ParseHashtable(data, "key_value_data");
			this.custom_data = PR_Utility.ParseHashtable(data, "custom_data");
			this.clan_info = PR_Utility.ParseHashtable(data, "clan_info");
			this.referee_player = PR_Utility.ParseHashtable(data, "referee_player");
			this.items = PR_Utility.ParseArray(data, "items");
			this.sellable_item_ids = PR_Utility.ParseArray(data, "sellable_item_ids").toList<string>();
		}

		public bool isVIP() {
			return role == "vip";
		}

		public string toJson() {
			return m_Data.ToString(Formatting.Indented);
		}

		public string toJsonMinify() {
			return m_Data.ToString(Formatting.None);
		}

		/// <summary>
		/// Levels by experience: level n + 1 takes (n + 1) × ExpPerLevel exp more than level n, so level 1 starts at
		/// 100 exp, level 2 at 300, level 3 at 600.
		/// </summary>
		public const int ExpPerLevel = 100;

		public int GetLevelIndex() {
			int levelIndex = 0;
			while (exp >= ExpToNextLevel(levelIndex))
				levelIndex++;
			return levelIndex;
		}

		/// <summary>
		/// The exp at which the level after levelIndex starts (0 for the first level, after -1).
		/// </summary>
		public int ExpToNextLevel(int levelIndex) {
			return ExpPerLevel * (levelIndex + 1) * (levelIndex + 2) / 2;
		}

		/// <summary>
		/// The player's items (their skus) as one comma-separated string, for "does the player own X" checks.
		/// </summary>
		public string itemListString() {
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
			foreach (JToken item in items)
				list.Add(item.ToString());
			return string.Join(",", list);
		}

		/// <summary>
		/// Whether the player has bought the clan logo pack (an item of theirs).
		/// </summary>
		public bool isClanIconPackBought(string pack) {
			foreach (JToken item in items)
				if (item.ToString() == pack)
					return true;
			return false;
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Static
		//////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// The signed-in player (null when none is stored); one object, read again when the stored JSON changes, so
		/// that callers who keep it see the new balances.
		/// </summary>
		public static PR_Player Player {
			get {
				string json = PR_Profile.Player;
				if (string.IsNullOrEmpty(json)) {
					s_Player = null;
					s_PlayerJson = null;
					return null;
				}
				if (s_Player == null || json != s_PlayerJson) {
					try {
						JObject data = JObject.Parse(json);
						if (s_Player == null)
							s_Player = new PR_Player(data);
						else
							s_Player.SetData(data);
					} catch (JsonException) {
						Debug.Log("The stored player can not be read");
						s_Player = null;
					}
					s_PlayerJson = json;
				}
				return s_Player;
			}
		}

		public static PR_Player Current {
			get { return Player; }
		}

		/// <summary>
		/// The signed-in player's balances as the exchange checks read them: biC coins, biG gems.
		/// </summary>
		public static PR_Player Credentials {
			get { return Player; }
		}

		public long biC {
			get { return credits; }
		}

		public long biG {
			get { return gems; }
		}

		/// <summary>
		/// The signed-in player's id, empty when none.
		/// </summary>
		public static new string ID {
			get {
				PR_Player player = Player;
				return player == null ? string.Empty : player.my_id;
			}
		}

		/// <summary>
		/// The players of the given users (the answer's "players" array), at most count_per_page.
		/// </summary>
		public static void GetPlayersFromUserIDs(System.Collections.Generic.List<string> user_ids, int count_per_page, string sort_field, int sort_direction, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("user_ids", string.Join (",", user_ids));
			data.Add ("count_per_page", count_per_page);
			data.Add ("sort_field", sort_field);
			data.Add ("sort_direction", sort_direction);
			PR_Resource.Get ("/players/by_user_ids", data, callbackFunction);
		}

		public static void GetPlayerInfo(string player_id, Func<WWW,int> callbackFunction = null) {
			PR_Player instance = new PR_Player();
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("player_id", player_id);
			if (callbackFunction == null) {
				Get ("/player/info", data, instance.callBackDefault);
			} else {
				Get ("/player/info", data, callbackFunction);
			}
		}

		/// <summary>
		/// The users of the game, a page at a time.
		/// </summary>
		public static void GetPlayers(int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			Get ("/users", data, callbackFunction);
		}

		/// <summary>
		/// The bonus requests: the server keeps when each bonus is next due. A check answers 200 when it
		/// is due, otherwise "message" holds the time left; a claim starts the next window and answers
		/// the player (stored before the callback runs).
		/// </summary>
		public static void CheckDailyBonus(Func<WWW,int> callbackFunction = null) {
			SendBonus ("/player/bonus/daily", false, callbackFunction);
		}

		public static void ClaimDailyBonus(Func<WWW,int> callbackFunction = null) {
			SendBonus ("/player/bonus/daily/claim", true, callbackFunction);
		}

		public static void UpdateDailyLoginSyncedTime(Func<WWW,int> callbackFunction = null) {
			SendBonus ("/player/bonus/daily/synced_time", true, callbackFunction);
		}

		public static void CheckHourlyBonus(Func<WWW,int> callbackFunction = null) {
			SendBonus ("/player/bonus/hourly", false, callbackFunction);
		}

		public static void ClaimHourlyBonus(Func<WWW,int> callbackFunction = null) {
			SendBonus ("/player/bonus/hourly/claim", true, callbackFunction);
		}

		public static void UpdateHourlyLoginSyncedTime(Func<WWW,int> callbackFunction = null) {
			SendBonus ("/player/bonus/hourly/synced_time", true, callbackFunction);
		}

		static void SendBonus(string path, bool bUpdate, Func<WWW,int> callbackFunction) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			if (bUpdate)
				new PR_Player ().SendUpdate (path, data, callbackFunction);
			else
				Get (path, data, callbackFunction);
		}

		/// <summary>
		/// Gives the signed-in player an item (item_id, of a type such as "icon_pack"); the player comes back.
		/// </summary>
		public static void AddItem(string item_id, string type, string detail, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("item_id", item_id);
			data.Add ("type", type);
			data.Add ("detail", detail);
			new PR_Player ().SendUpdate ("/player/items/add", data, callbackFunction);
		}

		/// <summary>
		/// Reads the signed-in player again; the stored player is replaced and announced before the
		/// callback runs.
		/// </summary>
		public static void RefreshPlayerData(Func<WWW,int> callbackFunction = null) {
			PR_Player instance = new PR_Player();
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			instance.callerCallback = callbackFunction;
			Get ("/player", data, instance.callBackUpdatePlayer);
		}

		/// <summary>
		/// Coins to gems (or gems to coins) at the configured rate; the answer is the player, stored.
		/// </summary>
		public static void ExchangeCreditsToGems(long credits, float rate, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("credits", credits);
			data.Add ("rate", rate);
			new PR_Player ().SendUpdate ("/player/exchange/credits_to_gems", data, callbackFunction);
		}

		public static void ExchangeGemsToCredits(long gems, float rate, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("gems", gems);
			data.Add ("rate", rate);
			new PR_Player ().SendUpdate ("/player/exchange/gems_to_credits", data, callbackFunction);
		}

		/// <summary>
		/// Adds value to a number of the player's key_value_data (bullets...).
		/// </summary>
		public static void AddKeyValueField(int value, string key, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("key", key);
			data.Add ("value", value);
			new PR_Player ().SendUpdate ("/player/key_value_data/add", data, callbackFunction);
		}

		/// <summary>
		/// Moves coins (or gems) from the player's bank to their balance.
		/// </summary>
		public static void WithdrawlCreditsFromBank(int amount, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("amount", amount);
			new PR_Player ().SendUpdate ("/player/bank/withdraw_credits", data, callbackFunction);
		}

		public static void WithdrawlGemsFromBank(int amount, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("amount", amount);
			new PR_Player ().SendUpdate ("/player/bank/withdraw_gems", data, callbackFunction);
		}

		/// <summary>
		/// Bans the signed-in player for the reason given.
		/// </summary>
		public static void BanPlayer(string reason, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("reason", reason);
			new PR_Player ().SendUpdate ("/player/ban", data, callbackFunction);
		}

		/// <summary>
		/// Reports a player to the game's staff with a message.
		/// </summary>
		public static void ReportPlayer(string player_id, string message, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("player_id", player_id);
			data.Add ("message", message);
			Post ("/player/report", data, callbackFunction);
		}
	}
}
