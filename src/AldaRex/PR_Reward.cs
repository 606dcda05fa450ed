using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A reward the player has won that is paid as a phone-bill top-up of ph_bill_amount (MMK).
	/// </summary>
	public class PR_Reward : PR_Resource {
		public int ph_bill_amount = 0;

		public PR_Reward() : base() {
		}

		public PR_Reward(JObject data) : base(data) {
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			if (data == null)
				return;
			this.ph_bill_amount = PR_Utility.ParseInt(data, "ph_bill_amount");
		}

		/// <summary>
		/// Claims the reward as a top-up of phone_num; the answer's "code" tells the result.
		/// </summary>
		public static void ClaimRewardPhoneBill(string reward_id, string phone_num, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("reward_id", reward_id);
			data.Add ("phone_num", phone_num);
			Post ("/reward/claim_phone_bill", data, callbackFunction);
		}
	}
}
