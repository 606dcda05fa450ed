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

		public static void SendGiftToPlayers(string ingame_gift_id, string receiver_ids, Func<WWW,int> callbackFunction = null) {
			Hashtable hash = new Hashtable ();
			AddAppDetails (ref hash);
			hash.Add ("ingame_gift_id", ingame_gift_id);
			hash.Add ("receiver_ids", receiver_ids);
			Post ("/ingame_gift/send", hash, callbackFunction);
		}
	}
}
