// Stand-in for the game's web server: the players' level scores (a player's best per level, or the one sent
// with overwrite) with their pages and ranks, and the server's notes (from its data file).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public readonly List<JObject> LevelScores = new List<JObject>();
		public readonly List<JObject> Notes = new List<JObject>();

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
	}
}
