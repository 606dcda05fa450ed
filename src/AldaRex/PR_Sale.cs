using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A sale of the store (an item or promotion bought), and the record of a purchase begun.
	/// </summary>
	public class PR_Sale : PR_Resource {

		public PR_Sale() : base() {
		}

		public PR_Sale(JObject data) {
			SetData(data);
		}

		/// <summary>
		/// Notes that the player began to buy an item (its JSON) of the application sku, before paying.
		/// </summary>
		public static void AddAttemptedSaleRecord(string item, string app_sku, string title, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("item", item);
			data.Add ("app_sku", app_sku);
			data.Add ("title", title);
			Post ("/sale/attempted", data, callbackFunction);
		}
	}
}
