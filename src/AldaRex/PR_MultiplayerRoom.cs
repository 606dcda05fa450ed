/*
 * Models a multiplayer room record and sends three room requests: creating or updating a room's
 * bank amounts, checking refunds for the player in a room, and marking a player as refunded. Each
 * static method forwards to an Internal method on a new instance, which adds the app details and
 * its fields and posts them. Only the refund check is routed through callBackUpdatePlayer. On
 * success that callback replaces the stored player profile and fires the player refresh event
 * before passing the response on to the caller.
 */
using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	public class PR_MultiplayerRoom : PR_Resource {
		public string room_id = string.Empty;
		public string player_id = string.Empty;

		public bool is_coins = false;
		public int bank_money = 0;
		public int bank_full_money = 0;

		public PR_MultiplayerRoom() : base() {
		}

		public PR_MultiplayerRoom(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {

			base.SetData(data);
			this.room_id = PR_Utility.ParseString(data, "room_id");
			this.player_id = PR_Utility.ParseString(data, "player_id");
			this.bank_money = PR_Utility.ParseInt(data, "bank_money");
			this.bank_full_money = PR_Utility.ParseInt(data, "bank_full_money");
			this.is_coins = PR_Utility.ParseBool(data, "is_coins");
		}

		public static void CreateOrUpdateRoom(string room_id, int bank_money, int bank_full_money, bool is_coins, Func<WWW,int> callbackFunction = null) {
			new PR_MultiplayerRoom ().CreateOrUpdateRoomInternal (room_id,bank_money,bank_full_money,is_coins, callbackFunction);
		}

		public static void CheckRefundsForPlayer(string room_id, float percentage_to_reduce, Func<WWW,int> callbackFunction = null) {
			new PR_MultiplayerRoom ().CheckRefundsForPlayerInternal (room_id, percentage_to_reduce, callbackFunction);
		}

		public static void MarkAsRefunded(string room_id, string player_id, Func<WWW,int> callbackFunction = null) {
			new PR_MultiplayerRoom ().MarkAsRefundedInternal (room_id, player_id, callbackFunction);
		}

		public void CreateOrUpdateRoomInternal(string room_id, int bank_money, int bank_full_money, bool is_coins, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("room_id", room_id);
			data.Add ("bank_money", bank_money);
			data.Add ("bank_full_money", bank_full_money);

			// is_coins is sent as the text "true" or "false".
			if (is_coins) {
				data.Add ("is_coins", "true");
			} else {
				data.Add ("is_coins", "false");
			}

			PR_Resource.Post ("/multiplayer_rooms", data, callbackFunction);
		}

		public void CheckRefundsForPlayerInternal(string room_id, float percentage_to_reduce, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("room_id", room_id);
			data.Add ("percentage_to_reduce", percentage_to_reduce);

			// Kept in callerCallback so callBackUpdatePlayer can forward to it after refreshing the player.
			callerCallback = callbackFunction;

			PR_Resource.Post ("/multiplayer_room/check_refunds", data, this.callBackUpdatePlayer);
		}

		public void MarkAsRefundedInternal(string room_id, string player_id, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("room_id", room_id);
			data.Add ("player_id", player_id);

			PR_Resource.Post ("/multiplayer_room/mark_as_refunded", data, callbackFunction);
		}
		/// <summary>
		/// Runs for the refund check. With no transport error it hides the busy indicator and
		/// parses the body. An HTTP_OK status stores the returned player as JSON in
		/// PR_Profile.Player, copies PR_Player.Player into GlobalVariables.Player and fires the
		/// refresh event; any other status only logs the body. callerCallback is invoked in every
		/// case and 0 is returned.
		/// </summary>
		protected int callBackUpdatePlayer(WWW www) {
			if (string.IsNullOrEmpty (www.error)) {
				BusyIndicatorBox.instance.Hide ();
				int statusCode = -1;
				Hashtable player = LoadData (www.text, out statusCode);

				if (statusCode == HTTP_OK) {
					PR_Profile.Player = player.toJson ();
					GlobalVariables.Player = PR_Player.Player;
					PR_Events.FirePlayerRefreshEvent (true);
				} else {
					UnityEngine.Debug.Log (www.text);
				}
				
			}

			if(callerCallback != null){
				callerCallback.Invoke (www);
			}
			return 0;
		}
	}
}
