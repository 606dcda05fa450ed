using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// An item the game sells (badge, house, car...) and the requests about them.
	/// </summary>
	public class PR_SellableItem : PR_Resource {
		public string type = string.Empty;
		public string secondary_type = string.Empty;
		public string sku = string.Empty;
		public double price = 0;
		public long gems = 0;
		public long credits = 0;
		// the title in each language ("en", "mm"...), and in the player's
		public new JObject title = new JObject();
		public string localised_title = string.Empty;
		public JObject images = new JObject();

		public PR_SellableItem() : base() {
		}

		public PR_SellableItem(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			this.type = PR_Utility.ParseString(data, "type");
			this.secondary_type = PR_Utility.ParseString(data, "secondary_type");
			this.sku = PR_Utility.ParseString(data, "sku");
			this.price = PR_Utility.ParseDouble(data, "price");
			this.gems = PR_Utility.ParseLong(data, "gems");
			this.credits = PR_Utility.ParseLong(data, "credits");
			this.title = PR_Utility.ParseHashtable(data, "title");
			this.localised_title = PR_Utility.ParseString(this.title, PR_User.Locale);
			this.images = PR_Utility.ParseHashtable(data, "images");
		}

		public IAPItem toIAPItem() {
			IAPItem item = new IAPItem();
			item.sku = sku;
			item.title = localised_title;
			item.iap_type = type;
			item.localised_price = price;
			return item;
		}

		/// <summary>
		/// The items of a type on sale (published only when asked), sorted and paged.
		/// </summary>
		public static void GetItems(string type, bool published_only, string sort_field, int sort_direction, int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("type", type);
			data.Add ("published_only", published_only);
			data.Add ("sort_field", sort_field);
			data.Add ("sort_direction", sort_direction);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			PR_Resource.Get ("/sellable_items", data, callbackFunction);
		}

		/// <summary>
		/// The game gives the item to the session's player; the answer is the player.
		/// </summary>
		public static void SendAsGift(string sellable_item_id, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("sellable_item_id", sellable_item_id);
			PR_Resource.Post ("/sellable_item/send_as_gift", data, callbackFunction);
		}
	}
}
