using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// Private chat between two players: its lines are PR_ChatMessage records.
	/// </summary>
	public static class PR_ChatPrivateMessage {

		/// <summary>
		/// Sends a line from the signed-in player to another player.
		/// </summary>
		public static void Create(string to_player_id, string message, string sticker_id, string sticker_url) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("to_player_id", to_player_id);
			data.Add ("message", message);
			data.Add ("sticker_id", sticker_id);
			data.Add ("sticker_url", sticker_url);
			PR_Resource.Post ("/chat_private_message", data, new PR_Resource ().callBackDefault);
		}

		/// <summary>
		/// The latest lines between the signed-in player and another player, newest first.
		/// </summary>
		public static void GetMessages(string player_id, int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("player_id", player_id);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			PR_Resource.Get ("/chat_private_messages", data, callbackFunction);
		}
	}

	/// <summary>
	/// A private conversation: the player it is with (my_id, name) and the player who started it.
	/// </summary>
	public class PR_PrivateMessageList : PR_Resource {
		public string name = string.Empty;
		public string player_id_from = string.Empty;
		public string player_name_from = string.Empty;
	}
}
