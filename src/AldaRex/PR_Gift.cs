using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A gift that gift points buy: a phone-bill top-up or a carrier gift (type "ph_bill_mpt",
	/// "ph_bill_ooredoo", "ph_bill_telenor", ...), listed by the configuration; once claimed it comes
	/// back with its gift_code.
	/// </summary>
	public class PR_Gift : PR_Resource {
		public string type = string.Empty;
		public string name = string.Empty;
		public string gift_code = string.Empty;
		public int amount = 0;
		public int required_credits = 0;
		public int icon_type = 0;

		public PR_Gift() : base() {
		}

		public PR_Gift(JObject data) : base(data) {
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			if (data == null)
				return;
			this.type = PR_Utility.ParseString(data, "type");
			this.name = PR_Utility.ParseString(data, "name");
			this.gift_code = PR_Utility.ParseString(data, "gift_code");
			this.amount = PR_Utility.ParseInt(data, "amount");
			this.required_credits = PR_Utility.ParseInt(data, "required_credits");
			this.icon_type = PR_Utility.ParseInt(data, "icon_type");
		}

		/// <summary>
		/// The gifts the signed-in player has claimed: an array of {gift: {...}}.
		/// </summary>
		public static void GetPlayerGifts(int page_index, int count_per_page, Func<WWW,int> callBack = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			Get ("/player/gifts", data, callBack);
		}

		/// <summary>
		/// Asks for the gift to be sent to phone_num (a top-up when isBill); the gift points are taken.
		/// The answer carries gift, player and code at its top level.
		/// </summary>
		public static void RequestManualGift(string telecome, int credit, string phone_num, int required_credit, bool isBill, Func<WWW,int> callBack = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("telecome", telecome);
			data.Add ("credit", credit);
			data.Add ("phone_num", phone_num);
			data.Add ("required_credit", required_credit);
			data.Add ("is_bill", isBill);
			Post ("/gift/request_manual", data, callBack);
		}

		/// <summary>
		/// Exchanges gift points for the gift at once; the answer carries gift (with its code), player
		/// and code at its top level.
		/// </summary>
		public static void ExchangeWithBillPoints(string type, int amount, int required_credits, Func<WWW,int> callBack = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("type", type);
			data.Add ("amount", amount);
			data.Add ("required_credits", required_credits);
			Post ("/gift/exchange_bill_points", data, callBack);
		}
	}
}
