using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// One chat line: at a table (game type and room), in a clan or between two players. The sender's
	/// player id, name, Facebook id and badge come with it; a sticker line carries the sticker's id and url.
	/// </summary>
	public class PR_ChatMessage : BaseEnhancedScrollerData {
		public string player_id = string.Empty;
		public string player_name = string.Empty;
		public string fb_id = string.Empty;
		public string badge_url = string.Empty;
		public string message = string.Empty;
		public string sticker_id = string.Empty;
		public string sticker_url = string.Empty;
		public string game_type = string.Empty;
		public string room = string.Empty;

		public PR_ChatMessage() : base() {
		}

		public PR_ChatMessage(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			this.player_id = PR_Utility.ParseString(data, "player_id");
			this.player_name = PR_Utility.ParseString(data, "player_name");
			this.fb_id = PR_Utility.ParseString(data, "fb_id");
			this.badge_url = PR_Utility.ParseString(data, "badge_url");
			this.message = PR_Utility.ParseString(data, "message");
			this.sticker_id = PR_Utility.ParseString(data, "sticker_id");
			this.sticker_url = PR_Utility.ParseString(data, "sticker_url");
			this.game_type = PR_Utility.ParseString(data, "game_type");
			this.room = PR_Utility.ParseString(data, "room");
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Static
		//////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Keeps a line of a room's chat (also the lines the bad-word gate stopped, under "banned").
		/// </summary>
		public static void Create(string locale, string game_type, string room, string message, string sticker_id, string sticker_url) {
			PR_ChatMessage instance = new PR_ChatMessage();
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data["locale"] = locale;
			data.Add ("game_type", game_type);
			data.Add ("room", room);
			data.Add ("message", message);
			data.Add ("sticker_id", sticker_id);
			data.Add ("sticker_url", sticker_url);
			Post ("/chat_message", data, instance.callBackDefault);
		}

		/// <summary>
		/// The latest lines of a room's chat, newest first, a page at a time.
		/// </summary>
		public static void GetChatHistroy(string locale, string game_type, string room, int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data["locale"] = locale;
			data.Add ("game_type", game_type);
			data.Add ("room", room);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			Get ("/chat_messages", data, callbackFunction);
		}
	}
}
