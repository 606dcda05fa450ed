using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A gift a player sends to another seat at a table (picked in the emoji box).
	/// </summary>
	public class PR_IngameGift : PR_Resource {

		private JObject data = new JObject();

		public PR_IngameGift() : base() {
		}

		public PR_IngameGift(JObject data) : base(data) {
			if (data != null)
				this.data = data;
		}

		public string toJson() {
			return data.ToString(Newtonsoft.Json.Formatting.None);
		}

		/// <summary>
		/// The gifts on offer (of a type and game type when given), sorted and paged.
		/// </summary>
		public static void GetIngameGifts(string type, string game_type, string order_by, int order, int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable hash = new Hashtable ();
			AddAppDetails (ref hash);
			hash.Add ("type", type);
			hash.Add ("game_type", game_type);
			hash.Add ("order_by", order_by);
			hash.Add ("order", order);
			hash.Add ("page_index", page_index);
			hash.Add ("count_per_page", count_per_page);
			Get ("/ingame_gifts", hash, callbackFunction);
		}

		public static void SendGiftToPlayers(string ingame_gift_id, string receiver_ids, Func<WWW,int> callbackFunction = null) {
			Hashtable hash = new Hashtable ();
			AddAppDetails (ref hash);
			hash.Add ("ingame_gift_id", ingame_gift_id);
			hash.Add ("receiver_ids", receiver_ids);
			Post ("/ingame_gift/send", hash, callbackFunction);
		}
	}
}
