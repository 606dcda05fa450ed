using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// The requests that change the signed-in player's balances and data. The server answers with the
	/// changed player, which is stored (PR_Profile.Player) before the caller's callback runs.
	/// </summary>
	public class PR_PlayerBase : PR_Resource {

		public PR_PlayerBase() : base() {
		}

		public static void AddCredits(long amount, string reason, string detail, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("amount", amount);
			data.Add ("reason", reason);
			data.Add ("detail", detail);
			new PR_PlayerBase ().SendUpdate ("/player/credits/add", data, callbackFunction);
		}

		public static void AddGems(long amount, string reason, string detail, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("amount", amount);
			data.Add ("reason", reason);
			data.Add ("detail", detail);
			new PR_PlayerBase ().SendUpdate ("/player/gems/add", data, callbackFunction);
		}

		/// <summary>
		/// Adds value to the number kept under key in the player's custom_data.
		/// </summary>
		public static void AddCustomDataField(string key, int value, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("key", key);
			data.Add ("value", value);
			new PR_PlayerBase ().SendUpdate ("/player/custom_data/add", data, callbackFunction);
		}

		/// <summary>
		/// Sets the text kept under key in the player's custom_data.
		/// </summary>
		public static void UpdateCustomDataField(string key, string value, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("key", key);
			data.Add ("value", value);
			new PR_PlayerBase ().SendUpdate ("/player/custom_data", data, callbackFunction);
		}

		public static void TransferCredits(string to_player_id, int amount, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("to_player_id", to_player_id);
			data.Add ("amount", amount);
			new PR_PlayerBase ().SendUpdate ("/player/credits/transfer", data, callbackFunction);
		}

		/// <summary>
		/// Puts amount of the player's credits aside as table money (temporary_credits).
		/// </summary>
		public static void ExchangeToTemporaryCredits(int amount, string reason, string detail, Func<WWW,int> callbackFunction = null) {
			ExchangeToTemporary ("credits", amount, reason, detail, callbackFunction);
		}

		public static void ExchangeToTemporaryGems(int amount, string reason, string detail, Func<WWW,int> callbackFunction = null) {
			ExchangeToTemporary ("gems", amount, reason, detail, callbackFunction);
		}

		static void ExchangeToTemporary(string currency, int amount, string reason, string detail, Func<WWW,int> callbackFunction) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("currency", currency);
			data.Add ("amount", amount);
			data.Add ("reason", reason);
			data.Add ("detail", detail);
			new PR_PlayerBase ().SendUpdate ("/player/temporary/exchange", data, callbackFunction);
		}

		/// <summary>
		/// Gives the table money (temporary_credits and temporary_gems) back to the balances.
		/// </summary>
		public static void RefundTemporaryCredits(string reason, string game_type, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("reason", reason);
			data.Add ("game_type", game_type);
			new PR_PlayerBase ().SendUpdate ("/player/temporary/refund", data, callbackFunction);
		}

		protected void SendUpdate(string path, Hashtable data, Func<WWW,int> callbackFunction) {
			callerCallback = callbackFunction;
			Post (path, data, callBackUpdatePlayer);
		}

		/// <summary>
		/// Credits (or gems) for another player, who is no longer at the table (a round settled after it left).
		/// </summary>
		public static void AddCreditsForPlayer(string player_id, long amount, string reason, string detail, string game_type, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("player_id", player_id);
			data.Add ("amount", amount);
			data.Add ("reason", reason);
			data.Add ("detail", detail);
			data.Add ("game_type", game_type);
			Post ("/player/credits/add_for_player", data, callbackFunction);
		}

		public static void AddGemsForPlayer(string player_id, long amount, string reason, string detail, string game_type, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("player_id", player_id);
			data.Add ("amount", amount);
			data.Add ("reason", reason);
			data.Add ("detail", detail);
			data.Add ("game_type", game_type);
			Post ("/player/gems/add_for_player", data, callbackFunction);
		}

		/// <summary>
		/// On 200 the answer is the player: it is stored, copied to GlobalVariables and announced. The
		/// caller's callback runs in every case.
		/// </summary>
		protected int callBackUpdatePlayer(WWW www) {
			if (string.IsNullOrEmpty (www.error)) {
				int statusCode = -1;
				JObject player = LoadJData (www.text, out statusCode);
				if (statusCode == HTTP_OK && player != null) {
					PR_Profile.Player = player.ToString (Newtonsoft.Json.Formatting.None);
					GlobalVariables.Player = PR_Player.Player;
					PR_Events.FirePlayerRefreshEvent (true);
				} else {
					Debug.Log (www.text);
				}
			}
			if (callerCallback != null) {
				callerCallback.Invoke (www);
			}
			return 0;
		}
	}
}
