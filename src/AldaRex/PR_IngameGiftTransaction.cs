/*
 * Holds one in-game gift transfer between two players, parsed from a server JSON object. It keeps
 * the sender's and receiver's ids, names and Facebook ids, the gift id, the raw gift object and a
 * PR_IngameGift built from it. Both the raw ingame_gift JObject and its typed wrapper are kept.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	public class PR_IngameGiftTransaction : PR_Resource {
		public string player_id_from = string.Empty;
		public string player_id_to = string.Empty;
		public string sender_name = string.Empty;
		public string receiver_name = string.Empty;
		public string sender_fb_id = string.Empty;
		public string receiver_fb_id = string.Empty;
		public string ingame_gift_id = string.Empty;
		public JObject ingame_gift = new JObject();
		public PR_IngameGift ingameGift = new PR_IngameGift();

		public PR_IngameGiftTransaction() : base() {
		}

		public PR_IngameGiftTransaction(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {

			base.SetData(data);
			this.player_id_from = PR_Utility.ParseString(data, "player_id_from");
			this.player_id_to = PR_Utility.ParseString(data, "player_id_to");
			this.sender_name = PR_Utility.ParseString(data, "sender_name");
			this.receiver_name = PR_Utility.ParseString(data, "receiver_name");
			this.sender_fb_id = PR_Utility.ParseString(data, "sender_fb_id");
			this.receiver_fb_id = PR_Utility.ParseString(data, "receiver_fb_id");
			this.ingame_gift_id = PR_Utility.ParseString(data, "ingame_gift_id");
			this.ingame_gift = PR_Utility.ParseHashtable(data, "ingame_gift");
			// Rebuilt from the freshly parsed object on every SetData, so ingameGift always
			// matches ingame_gift.
			this.ingameGift = new PR_IngameGift(this.ingame_gift);
		}
	}
}
