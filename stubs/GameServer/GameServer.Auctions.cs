// Stand-in for the game's web server: auctions. A player puts up an item they own (sell_item_id) or some of their
// coins or gems (type "coin" / "gem", item_credits / item_gems) at a minimum price in coins or gems; other players
// bid in that currency, each bid above the minimum and the highest bid so far, within their balance. The auction
// keeps its bids and the highest one. A player's own items (sellable_item_ids) are listed by type with the place
// (index) the player gave each, and can be given up.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public readonly List<JObject> Auctions = new List<JObject>();

		[Route("POST", "/auction")]
		JObject CreateAuction(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			string itemId = request["sell_item_id"];
			if (itemId.Length > 0 && !((JArray)player["sellable_item_ids"]).Any(i => (string)i == itemId))
				return Error(400, "The player does not own the item");
			if (itemId.Length == 0 && ((long)player["credits"] < request.Long("item_credits") || (long)player["gems"] < request.Long("item_gems")))
				return Error(400, "Not enough to put up for auction");
			if (request.Long("minimum_credits") <= 0 && request.Long("minimum_gems") <= 0)
				return Error(400, "A minimum price is needed");
			JObject auction = new JObject
			{
				{ "_id", NewId() }, { "player_id", player["_id"] }, { "title", request["title"] }, { "icon_url", request["icon_url"] },
				{ "type", request["type"] }, { "duration", request.Long("duration") }, { "sell_item_id", itemId },
				{ "item_credits", request.Long("item_credits") }, { "item_gems", request.Long("item_gems") },
				{ "minimum_credits", request.Long("minimum_credits") }, { "minimum_gems", request.Long("minimum_gems") },
				{ "highest_bid_credits", 0 }, { "highest_bid_gems", 0 }, { "highest_bidder_id", "" }, { "bids", new JArray() },
				{ "created_at", Now() }, { "updated_at", Now() },
			};
			Auctions.Add(auction);
			return Ok(auction);
		}

		[Route("POST", "/auction/bid")]
		JObject BidOnAuction(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject auction = Auctions.FirstOrDefault(a => (string)a["_id"] == request["auction_id"]);
			if (auction == null)
				return Error(404, "No such auction");
			if ((string)auction["player_id"] == (string)player["_id"])
				return Error(400, "A player does not bid on their own auction");
			string field = (long)auction["minimum_credits"] > 0 ? "credits" : "gems";
			long amount = request.Long(field);
			if (amount < (long)auction["minimum_" + field] || amount <= (long)auction["highest_bid_" + field])
				return Error(400, "The bid must be above the minimum and the highest bid");
			if ((long)player[field] < amount)
				return Error(400, "Not enough " + field);
			((JArray)auction["bids"]).Add(new JObject { { "player_id", player["_id"] }, { field, amount }, { "created_at", Now() } });
			auction["highest_bid_" + field] = amount;
			auction["highest_bidder_id"] = player["_id"];
			Touch(auction);
			return Ok(auction);
		}

		// the player's own items of a type, each with its sellable item and its index (player["item_indexes"])
		[Route("GET", "/my_sellable_items")]
		JObject GetMySellableItems(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject indexes = (JObject)player["item_indexes"] ?? new JObject();
			long count = Math.Max(1, request.Long("count_per_page"));
			return Ok(new JArray(((JArray)player["sellable_item_ids"]).Select(i => SellableItems.FirstOrDefault(s => (string)s["_id"] == (string)i))
				.Where(s => s != null && (request["type"].Length == 0 || (string)s["type"] == request["type"]))
				.Select(s => new JObject { { "player_id", player["_id"] }, { "sellable_item_id", s["_id"] },
					{ "index", indexes[(string)s["_id"]] ?? 0 }, { "sellable_item", s } })
				.Skip((int)(request.Long("page_index") * count)).Take((int)count)));
		}

		[Route("POST", "/my_sellable_items")]
		JObject UpdateMySellableItem(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			if (!((JArray)player["sellable_item_ids"]).Any(i => (string)i == request["sellable_item_id"]))
				return Error(404, "The player does not own the item");
			if (player["item_indexes"] == null)
				player["item_indexes"] = new JObject();
			player["item_indexes"][request["sellable_item_id"]] = request.Long("index");
			Touch(player);
			return Ok(player);
		}

		[Route("POST", "/my_sellable_item/delete")]
		JObject DeleteMySellableItem(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JToken item = ((JArray)player["sellable_item_ids"]).FirstOrDefault(i => (string)i == request["sellable_item_id"]);
			if (item == null)
				return Error(404, "The player does not own the item");
			item.Remove();
			Touch(player);
			return Ok(player);
		}
	}
}
