// Stand-in for the game's web server: the players' level scores (a player's best per level, or the one sent
// with overwrite) with their pages and ranks, the server's notes (from its data file), and each player's own
// list of sellable items by slot index.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public readonly List<JObject> LevelScores = new List<JObject>();
		public readonly List<JObject> Notes = new List<JObject>();
		// by player _id
		public readonly Dictionary<string, List<JObject>> MySellableItems = new Dictionary<string, List<JObject>>();

		[Route("POST", "/player/level_scores")]
		JObject UpdateLevelScore(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			long level = request.Long("level_index");
			JObject row = LevelScores.FirstOrDefault(r => (string)r["player_id"] == (string)player["_id"] && (long)r["level_index"] == level);
			if (row == null)
			{
				row = new JObject { { "_id", NewId() }, { "player_id", player["_id"] }, { "player_name", player["name"] },
					{ "fb_id", player["fb_id"] }, { "level_index", level }, { "score", double.MinValue } };
				LevelScores.Add(row);
			}
			if (request.Bool("overwrite") || request.Double("score") > (double)row["score"])
				row["score"] = request.Double("score");
			row["country_code"] = request["country_code"];
			if (request["custom_data"].Length > 0)
				row["custom_data"] = JObject.Parse(request["custom_data"]);
			Touch(row);
			return Ok(row);
		}

		// A level's scores, highest first, of a country ("all": every one) and of some Facebook ids if named.
		IEnumerable<JObject> LevelRows(Request request)
		{
			HashSet<string> fbIds = new HashSet<string>(request["fb_ids"].Split(',').Where(i => i.Length > 0));
			return LevelScores.Where(r => (long)r["level_index"] == request.Long("level_index")
				&& (request["country_code"] == "all" || (string)r["country_code"] == request["country_code"])
				&& (fbIds.Count == 0 || fbIds.Contains((string)r["fb_id"])))
				.OrderByDescending(r => (double)r["score"]);
		}

		[Route("GET", "/player/level_scores")]
		JObject GetLevelScores(Request request)
		{
			return Ok(Page(LevelRows(request), request));
		}

		[Route("GET", "/player/level_rank")]
		JObject GetLevelRank(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			List<JObject> rows = LevelRows(request).ToList();
			int index = rows.FindIndex(r => (string)r["player_id"] == (string)player["_id"]);
			return Ok(new JObject { { "rank", index + 1 }, { "total", rows.Count }, { "score", index < 0 ? 0 : rows[index]["score"] } });
		}

		[Route("GET", "/player/scores")]
		JObject GetPlayerScores(Request request)
		{
			JObject player = SessionPlayer(request);
			return player == null ? Error(401, "Unknown session") : Ok(new JArray(LevelScores.Where(r => (string)r["player_id"] == (string)player["_id"])));
		}

		[Route("GET", "/notes")]
		JObject GetNotes(Request request)
		{
			return Ok(Page(Notes, request));
		}

		List<JObject> MyItems(JObject player)
		{
			List<JObject> items;
			if (!MySellableItems.TryGetValue((string)player["_id"], out items))
				MySellableItems[(string)player["_id"]] = items = new List<JObject>();
			return items;
		}

		[Route("GET", "/my_sellable_items")]
		JObject GetMySellableItems(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			return Ok(Page(MyItems(player).Where(i => request["type"].Length == 0 || (string)i["sellable_item"]["type"] == request["type"])
				.OrderBy(i => (long)i["index"]), request));
		}

		// The item goes into the slot of that index (what was there is replaced).
		[Route("POST", "/my_sellable_items")]
		JObject UpdateMySellableItem(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject item = SellableItems.FirstOrDefault(i => (string)i["_id"] == request["sellable_item_id"]);
			if (item == null)
				return Error(404, "No such sellable item");
			List<JObject> items = MyItems(player);
			items.RemoveAll(i => (long)i["index"] == request.Long("index"));
			JObject row = new JObject { { "_id", NewId() }, { "player_id", player["_id"] }, { "sellable_item_id", item["_id"] },
				{ "index", request.Long("index") }, { "sellable_item", item } };
			items.Add(row);
			return Ok(row);
		}

		[Route("POST", "/my_sellable_item/delete")]
		JObject DeleteMySellableItem(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			MyItems(player).RemoveAll(i => (string)i["sellable_item_id"] == request["sellable_item_id"]);
			return Ok();
		}
	}
}
