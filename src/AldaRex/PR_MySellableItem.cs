/*
 * Holds one entry from the player's own list of sellable items, used as scroller data, and sends
 * the list, update and delete requests for those entries. SetData reads the nested sellable_item
 * object and builds both its images and a PR_SellableItem from it. Each static method creates a
 * new instance and calls its Internal counterpart. That method adds the app details and its fields
 * and passes the caller's callback straight to PR_Resource.
 */
using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	public class PR_MySellableItem : BaseEnhancedScrollerData {
		public int index = 0;
		public string player_id = string.Empty;
		public string sellable_item_id = string.Empty;
		public JObject my_sellable_item = new JObject();
		public JObject images = new JObject();
		public PR_SellableItem sellable_item = new PR_SellableItem();

		public PR_MySellableItem() : base() {
		}

		public PR_MySellableItem(JObject data) {
			SetData(data);
		}
			
		public override void SetData(JObject data) {

			base.SetData(data);

			this.player_id = PR_Utility.ParseString(data, "player_id");
			this.sellable_item_id = PR_Utility.ParseString(data, "sellable_item_id");
			this.index = PR_Utility.ParseInt(data, "index");
			// The nested object comes from the key "sellable_item", and images is read from inside
			// it rather than from the top level of data.
			this.my_sellable_item = PR_Utility.ParseHashtable(data, "sellable_item");
			this.images = PR_Utility.ParseHashtable(this.my_sellable_item,"images");
			this.sellable_item = new PR_SellableItem (this.my_sellable_item);
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Static
		//////////////////////////////////////////////////////////////////////////////////

		public static void GetItems(string type, string order_by, int order,int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			new PR_MySellableItem ().GetItemsInternal (type, order_by, order, page_index, count_per_page, callbackFunction);
		}

		public static void UpdateItem(int index, string sellable_item_id,Func<WWW,int> callbackFunction = null) {
			new PR_MySellableItem ().UpdateItemInternal (index, sellable_item_id,callbackFunction);
		}

		public static void DeleteItem(string sellable_item_id,Func<WWW,int> callbackFunction = null) {
			new PR_MySellableItem ().DeleteItemInternal (sellable_item_id,callbackFunction);
		}


		//////////////////////////////////////////////////////////////////////////////////
		// Internal Methods
		//////////////////////////////////////////////////////////////////////////////////
		public void GetItemsInternal(string type, string order_by, int order,int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("type", type);
			data.Add ("order_by", order_by);
			data.Add ("order", order);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			// Every list request carries the fixed notification_message "ID_AuctionEnded"
			// alongside the paging and ordering fields.
			data.Add ("notification_message", "ID_AuctionEnded");
			PR_Resource.Get ("/my_sellable_items", data, callbackFunction);
		}

		public void UpdateItemInternal(int index, string sellable_item_id, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("index", index);
			data.Add ("sellable_item_id", sellable_item_id);
			// Updating posts to the same path the list is read from, while deletion uses its own
			// path.
			PR_Resource.Post ("/my_sellable_items", data, callbackFunction);
		}

		public void DeleteItemInternal(string sellable_item_id, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("sellable_item_id", sellable_item_id);
			PR_Resource.Post ("/my_sellable_item/delete", data, callbackFunction);
		}
	}
}
