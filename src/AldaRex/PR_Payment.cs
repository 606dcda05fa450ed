using System;
using UnityEngine;
using System.Collections;

namespace AldaRex {
	/// <summary>
	/// Payments checked by the game's server with the carrier: 200 paid, 201 paid with another amount than the
	/// item's (the price of GlobalVariables.iapItem; the "amount" paid comes back), other codes not paid.
	/// </summary>
	public class PR_Payment : PR_Resource {

		public static void MakePaymentFromTopupCard(string telecom, string code, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("telecom", telecom);
			data.Add ("code", code);
			data.Add ("price", (int)GlobalVariables.iapItem.localised_price);
			Post ("/payment/topup_card", data, callbackFunction);
		}
	}
}
