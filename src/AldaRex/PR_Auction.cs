using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// An auction of an item, coins or gems: the minimum asked (in coins or gems) and the highest bid so far.
	/// </summary>
	public class PR_Auction : PR_Resource {
		public int minimum_credits = 0;
		public int minimum_gems = 0;
		public int highest_bid_credits = 0;
		public int highest_bid_gems = 0;

		public PR_Auction() : base() {
		}

		public PR_Auction(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			this.minimum_credits = PR_Utility.ParseInt(data, "minimum_credits");
			this.minimum_gems = PR_Utility.ParseInt(data, "minimum_gems");
			this.highest_bid_credits = PR_Utility.ParseInt(data, "highest_bid_credits");
			this.highest_bid_gems = PR_Utility.ParseInt(data, "highest_bid_gems");
		}

		/// <summary>
		/// Puts a sellable item (sell_item_id), or for a currency auction (type "coin" or "gem", no item id) the
		/// item's coins or gems, up for auction at a minimum of gems or coins; duration as the box sends it.
		/// </summary>
		public static void CreateNewAuction(string title, string icon_url, string type, int duration, long item_gems, long item_credits, string sell_item_id, int gems, int coins, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("title", title);
			data.Add ("icon_url", icon_url);
			data.Add ("type", type);
			data.Add ("duration", duration);
			data.Add ("item_gems", item_gems);
			data.Add ("item_credits", item_credits);
			data.Add ("sell_item_id", sell_item_id);
			data.Add ("minimum_gems", gems);
			data.Add ("minimum_credits", coins);
			Post ("/auction", data, callbackFunction);
		}

		public static void CreateNewBid(string auction_id, int gems, int coins, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("auction_id", auction_id);
			data.Add ("gems", gems);
			data.Add ("credits", coins);
			Post ("/auction/bid", data, callbackFunction);
		}
	}
}
