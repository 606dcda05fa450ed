/*
 * A store item read from server JSON that can be turned into an IAPItem for the purchase flow,
 * plus a paged list request. SetData keeps the base fields and adds sku and price. toIAPItem
 * copies sku, the inherited title and the price, and tags the item as a sticker group.
 */
using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A group of chat stickers sold in the store.
	/// </summary>
	public class PR_StickerGroup : PR_Resource {
		public string sku = string.Empty;
		public double price = 0;

		public PR_StickerGroup() : base() {
		}

		public PR_StickerGroup(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			this.sku = PR_Utility.ParseString(data, "sku");
			// A missing or non-numeric price reads as 0.
			this.price = PR_Utility.ParseDouble(data, "price");
		}

		public IAPItem toIAPItem() {
			IAPItem item = new IAPItem();
			item.sku = sku;
			item.title = title;
			item.iap_type = "sticker_group";
			// The server's price is passed through unchanged as the localised price.
			item.localised_price = price;
			return item;
		}

		public static void GetItems(string sort_field, int sort_direction, int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("sort_field", sort_field);
			data.Add ("sort_direction", sort_direction);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			PR_Resource.Get ("/sticker_groups", data, callbackFunction);
		}
	}
}
