using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A reward a player can claim once a day for a daily quest: its type (a DailyQuestType name) and
	/// the coins or gems it gives.
	/// </summary>
	public class PR_ClaimableItem : PR_PlayerBase {
		public string type = string.Empty;
		public int credits = 0;
		public int gems = 0;

		public PR_ClaimableItem() : base() {
		}

		public PR_ClaimableItem(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			this.type = PR_Utility.ParseString(data, "type");
			this.credits = PR_Utility.ParseInt(data, "credits");
			this.gems = PR_Utility.ParseInt(data, "gems");
		}

		/// <summary>
		/// The session's player claims the item; the answer is the player, which is stored on 200.
		/// </summary>
		public static void Claim(string claimable_item_id, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("claimable_item_id", claimable_item_id);
			new PR_ClaimableItem ().SendUpdate ("/claimable_item/claim", data, callbackFunction);
		}
	}
}
