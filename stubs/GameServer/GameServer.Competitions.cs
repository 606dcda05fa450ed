// Stand-in for the game's web server: what the server owns for the competitions and the lists, loaded from its
// data file (GameServerData.json: the store's lists in the configuration, tournaments, clan wars, boss fights, claimable items, daily quests, games,
// notes and advertisements; a record's "days" sets its end date from now), and the routes that change them: taking part
// in a tournament and leaving it, the scores the tables add to a tournament or a clan war and the player's rank,
// the first boss fight, a claimable item claimed once a day, the games list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		// The studio's games ("all games").
		public readonly List<JObject> Games = new List<JObject>();

		// claims by player, item and day
		readonly HashSet<string> claims = new HashSet<string>();

		void LoadData()
		{
			JObject data;
			using (Stream stream = typeof(GameServer).Assembly.GetManifestResourceStream("GameServerData.json"))
			using (StreamReader reader = new StreamReader(stream))
				data = JObject.Parse(reader.ReadToEnd());
			foreach (string kind in new[] { "tournaments", "clan_wars", "boss_fights", "claimable_items", "daily_quests" })
			{
				MenuEvents[kind] = data[kind].Select(r => (JObject)r).ToList();
				foreach (JObject record in MenuEvents[kind])
				{
					if (record["days"] != null)
						record["end_date"] = At(DateTime.UtcNow.AddDays((double)record["days"]));
					if (kind == "tournaments")
					{
						record["players"] = new JArray();
						record["num_players"] = 0;
						record["started"] = false;
					}
				}
			}
			foreach (JProperty list in ((JObject)data["store"]).Properties())
				Configuration[list.Name] = list.Value;
			Games.AddRange(data["games"].Select(r => (JObject)r));
			Advertisements.AddRange(data["advertisements"].Select(r => (JObject)r));
			Notes.AddRange(data["notes"].Select(r => (JObject)r));
		}

		JObject Find(string kind, string id)
		{
			return MenuEvents[kind].FirstOrDefault(r => (string)r["_id"] == id);
		}

		[Route("GET", "/tournaments")]
		JObject GetTournaments(Request request)
		{
			return Ok(Page(MenuEvents["tournaments"], request));
		}

		// Taking part or leaving: the tournament's players and the player's tournament_id change; the answer holds
		// both beside "code". A tournament starts once it has the players it needs.
		JObject ChangeParticipation(Request request, bool join)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject tournament = Find("tournaments", request["tournament_id"]);
			if (tournament == null)
				return Error(404, "No such tournament");
			JArray players = (JArray)tournament["players"];
			string id = (string)player["_id"];
			JToken entry = players.FirstOrDefault(p => (string)p == id);
			if (join && entry == null)
				players.Add(id);
			else if (!join && entry != null)
				entry.Remove();
			tournament["num_players"] = players.Count;
			tournament["started"] = players.Count > 0 && players.Count >= (double?)tournament["players_required"];
			player["tournament_id"] = join ? (string)tournament["_id"] : string.Empty;
			Touch(player);
			JObject answer = Ok();
			answer["tournament"] = tournament;
			answer["player"] = player;
			return answer;
		}

		[Route("POST", "/tournament/participate")]
		JObject ParticipateTournament(Request request)
		{
			return ChangeParticipation(request, true);
		}

		[Route("POST", "/tournament/quit")]
		JObject LeaveTournament(Request request)
		{
			return ChangeParticipation(request, false);
		}

		// Adds to a player's row of a tournament's or a clan war's scores (the session's player unless player_id
		// names one); with check_participate, only a taking part player's.
		JObject AddScores(Request request, string kind, string idField, string category)
		{
			JObject player = request["player_id"].Length > 0 ? Players.GetValueOrDefault(request["player_id"]) : SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown player");
			string id = request[idField].Length > 0 ? request[idField] : (string)player[idField] ?? string.Empty;
			JObject leaderboard = Find(kind, id);
			if (leaderboard == null)
				return Error(404, "No such " + category);
			string clanId = (string)player["clan_info"]?["_id"] ?? string.Empty;
			bool takingPart = kind == "tournaments" ? leaderboard["players"].Any(p => (string)p == (string)player["_id"]) : leaderboard["clans"].Any(c => (string)c == clanId);
			if (request.Bool("check_participate") && !takingPart)
				return Error(403, "Not taking part");
			List<JObject> scores;
			if (!LeaderboardScores.TryGetValue(id, out scores))
				LeaderboardScores[id] = scores = new List<JObject>();
			JObject row = scores.FirstOrDefault(r => (string)r["player_id"] == (string)player["_id"]);
			if (row == null)
			{
				row = new JObject
				{
					{ "_id", NewId() }, { "category", category }, { idField, id }, { "player_id", player["_id"] },
					{ "user_id", player["user_id"] }, { "player_name", player["name"] }, { "fb_id", player["fb_id"] },
					{ "country_code", player["country_code"] }, { "score", 0 },
				};
				if (kind == "clan_wars")
					row["clan_id"] = clanId;
				scores.Add(row);
			}
			row["score"] = (double)row["score"] + request.Double("scores_to_add");
			row["game_type"] = request["game_type"];
			Touch(row);
			return Ok(row);
		}

		[Route("POST", "/tournament/scores/add")]
		JObject AddTournamentScores(Request request)
		{
			return AddScores(request, "tournaments", "tournament_id", "tournament");
		}

		[Route("POST", "/clan_war/scores/add")]
		JObject AddClanWarScores(Request request)
		{
			return AddScores(request, "clan_wars", "clan_war_id", "clan_war");
		}

		// The session's player's score and place among a tournament's scores, and how many are ranked.
		[Route("GET", "/tournament/rankings")]
		JObject GetTournamentRank(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			List<JObject> scores = LeaderboardScores.GetValueOrDefault(request["tournament_id"]) ?? new List<JObject>();
			List<JObject> sorted = scores.OrderByDescending(r => (double)r["score"]).ToList();
			int index = sorted.FindIndex(r => (string)r["player_id"] == (string)player["_id"]);
			return Ok(new JObject { { "score", index < 0 ? 0 : sorted[index]["score"] }, { "rank", index + 1 }, { "total", sorted.Count } });
		}

		[Route("GET", "/boss_fight/first")]
		JObject GetFirstBossFight(Request request)
		{
			JObject bossFight = MenuEvents["boss_fights"].FirstOrDefault();
			return bossFight == null ? Error(404, "No boss fight") : Ok(bossFight);
		}

		// A claimable item gives its coins or gems to the session's player once a day.
		[Route("POST", "/claimable_item/claim")]
		JObject ClaimItem(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject item = Find("claimable_items", request["claimable_item_id"]);
			if (item == null)
				return Error(404, "No such item");
			if (!claims.Add(player["_id"] + "|" + item["_id"] + "|" + DateTime.UtcNow.Date.ToString("yyyyMMdd")))
				return Error(400, "Already claimed today");
			player["credits"] = (long)player["credits"] + ((long?)item["credits"] ?? 0);
			player["gems"] = (long)player["gems"] + ((long?)item["gems"] ?? 0);
			Touch(player);
			return Ok(player);
		}

		[Route("GET", "/games")]
		JObject GetGames(Request request)
		{
			return Ok(Page(Games, request));
		}
	}
}
