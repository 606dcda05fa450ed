// Stand-in for the game's web server: what the main menu and the screens it opens ask for. The application record
// (its keys and the newest bundle code), the configuration, the running promotions, the boss fights, clan wars,
// tournaments, claimable items and daily quests that the application check lists and their scores, the players'
// leaderboard by a custom_data field, the players of some users (social rooms), the monthly login bonus's item
// gifts, the "more games" list and the store's sellable items and sticker groups.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		// The application as the server knows it; bundle_code is the newest build offered.
		public readonly JObject Application = new JObject
		{
			{ "_id", NewId() }, { "app_id", NewId() }, { "app_key", NewId() }, { "app_secret", NewId() },
			{ "bundle_code", 1 }, { "coda_api_key", "" },
		};

		// The configuration the clients download (ConfigurationsManager).
		public readonly JObject Configuration = new JObject
		{
			{ "commision", 0.05 }, { "bonus_facebook_share", 200 }, { "bonus_facebook_invite", 100 },
			{ "exchange_rate_coins_to_gems", 0.001 }, { "exchange_rate_gems_to_coins", 1000 },
			{ "unlocked_games", new JArray("ShanKoeMee", "Blackjack") },
			{ "iap_coins", new JArray() }, { "iap_gems", new JArray() }, { "gifts", new JArray() },
		};

		// Running promotion packages, newest first.
		public readonly List<JObject> Promotions = new List<JObject>();

		// "boss_fights", "clan_wars", "tournaments", "claimable_items": the records the application check lists.
		public readonly Dictionary<string, List<JObject>> MenuEvents = new Dictionary<string, List<JObject>>
		{
			{ "boss_fights", new List<JObject>() }, { "clan_wars", new List<JObject>() },
			{ "tournaments", new List<JObject>() }, { "claimable_items", new List<JObject>() },
		};

		static string At(DateTime time)
		{
			return time.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
		}

		// When a bonus of the session's player is next ready: the time stored in the player's key_value_data
		// (set when claimed), or now.
		static string ReadyAt(JObject player, string key)
		{
			JToken at = player == null ? null : player["key_value_data"]?[key];
			return at != null && at.Type != JTokenType.Null ? (string)at : Now();
		}

		JArray First(string kind, long count)
		{
			return new JArray(MenuEvents[kind].Take((int)Math.Max(0, count)));
		}

		[Route("GET", "/combinations/check_application")]
		JObject CheckApplication(Request request)
		{
			JObject player = SessionPlayer(request);
			JObject answer = Ok();
			answer["application"] = Application;
			answer["daily_bonus"] = new JObject { { "time_remaining", ReadyAt(player, "daily_bonus_ready_at") } };
			answer["hourly_bonus"] = new JObject { { "time_remaining", ReadyAt(player, "hourly_bonus_ready_at") } };
			// daily quests run until the next midnight (UTC)
			answer["daily_quest"] = new JObject { { "time_remaining", At(DateTime.UtcNow.Date.AddDays(1)) } };
			answer["boss_fights"] = First("boss_fights", request.Long("boss_fights_count"));
			answer["clan_wars"] = First("clan_wars", request.Long("clan_wars_count"));
			answer["tournaments"] = First("tournaments", request.Long("tournaments_count"));
			answer["claimable_items"] = new JArray(MenuEvents["claimable_items"]);
			answer["daily_quests"] = new JArray(MenuEvents["daily_quests"]);
			return answer;
		}

		[Route("GET", "/combinations/leaderboards")]
		JObject GetAllLeaderboards(Request request)
		{
			// the leaderboards menu reads the three arrays beside "code"
			JObject answer = Ok();
			answer["tournaments"] = new JArray(MenuEvents["tournaments"]);
			answer["clan_wars"] = new JArray(MenuEvents["clan_wars"]);
			answer["boss_fights"] = new JArray(MenuEvents["boss_fights"]);
			return answer;
		}

		[Route("GET", "/configurations")]
		JObject GetConfigurations(Request request)
		{
			return Ok(Configuration);
		}

		[Route("GET", "/promotions")]
		JObject GetPromotions(Request request)
		{
			return Ok(new JArray(Promotions));
		}

		[Route("GET", "/promotion")]
		JObject GetPromotion(Request request)
		{
			JObject promotion = Promotions.FirstOrDefault(p => (string)p["_id"] == request["promotion_id"]);
			return promotion == null ? Error(404, "No such promotion") : Ok(promotion);
		}

		// Players by one of their custom_data numbers, highest first; with is_friends, the session user's
		// friends and the user themself.
		[Route("GET", "/leaderboard/custom_data")]
		JObject GetSortedPlayersCustomData(Request request)
		{
			string field = request["custom_data_field"];
			IEnumerable<JObject> players = Players.Values;
			if (request.Bool("is_friends"))
			{
				JObject user = SessionUser(request);
				if (user == null)
					return Error(401, "Unknown session");
				HashSet<string> ids = new HashSet<string>(((JArray)user["friends_list"] ?? new JArray()).Select(f => (string)f));
				ids.Add((string)user["_id"]);
				players = players.Where(p => ids.Contains((string)p["user_id"]));
			}
			long count = request.Long("count_per_page");
			if (count <= 0)
				count = 10;
			long page = request.Long("page_index");
			JArray sorted = new JArray(players
				.OrderByDescending(p => p["custom_data"]?[field]?.Type is JTokenType.Integer or JTokenType.Float ? (double)p["custom_data"][field] : 0)
				.Skip((int)(page * count)).Take((int)count));
			return Ok(sorted);
		}

		// The monthly login bonus's car or house: the item goes to the session's player.
		[Route("POST", "/sellable_item/send_as_gift")]
		JObject SendSellableItemAsGift(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			string id = request["sellable_item_id"];
			if (id.Length == 0)
				return Error(400, "sellable_item_id is needed");
			JArray ids = (JArray)player["sellable_item_ids"];
			if (!ids.Any(i => (string)i == id))
				ids.Add(id);
			Touch(player);
			return Ok(player);
		}

		// The studio's other games ("more games").
		public readonly List<JObject> Advertisements = new List<JObject>();

		[Route("GET", "/advertisements")]
		JObject GetAdvertisements(Request request)
		{
			return Ok(new JArray(Advertisements));
		}

		// What the store sells besides the configuration's coin and gem packs: sellable items by type, and
		// sticker groups.
		public readonly List<JObject> SellableItems = new List<JObject>();
		public readonly List<JObject> StickerGroups = new List<JObject>();

		[Route("GET", "/sellable_items")]
		JObject GetSellableItems(Request request)
		{
			long count = Math.Max(1, request.Long("count_per_page"));
			return Ok(new JArray(SellableItems.Where(i => (string)i["type"] == request["type"])
				.Skip((int)(request.Long("page_index") * count)).Take((int)count)));
		}

		[Route("GET", "/sticker_groups")]
		JObject GetStickerGroups(Request request)
		{
			long count = Math.Max(1, request.Long("count_per_page"));
			return Ok(new JArray(StickerGroups.Skip((int)(request.Long("page_index") * count)).Take((int)count)));
		}

		// The players of some users (the social rooms' online friends), answered as "players".
		[Route("GET", "/players/by_user_ids")]
		JObject GetPlayersFromUserIds(Request request)
		{
			HashSet<string> ids = new HashSet<string>(request["user_ids"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			long count = request.Long("count_per_page") > 0 ? request.Long("count_per_page") : 10;
			JObject answer = Ok();
			answer["players"] = new JArray(Players.Values.Where(p => ids.Contains((string)p["user_id"])).Take((int)count));
			return answer;
		}

		// Scores by leaderboard id (a tournament's, clan war's or boss fight's _id).
		public readonly Dictionary<string, List<JObject>> LeaderboardScores = new Dictionary<string, List<JObject>>();

		// A page of a leaderboard's scores, highest first: "message" (the leaderboards menu) and "data" (the tournament
		// menu) the rows, "count" all of them.
		JObject Scores(Request request, string idField)
		{
			List<JObject> scores;
			if (!LeaderboardScores.TryGetValue(request[idField], out scores))
				scores = new List<JObject>();
			IEnumerable<JObject> rows = scores;
			if (request["country_code"].Length > 0)
				rows = rows.Where(r => (string)r["country_code"] == request["country_code"]);
			List<JObject> sorted = rows.OrderByDescending(r => (double?)r["score"] ?? 0).ToList();
			long count = request.Long("count_per_page") > 0 ? request.Long("count_per_page") : 10;
			JObject answer = Ok();
			answer["message"] = answer["data"] = new JArray(sorted.Skip((int)(request.Long("page_index") * count)).Take((int)count));
			answer["count"] = sorted.Count;
			return answer;
		}

		[Route("GET", "/tournament/scores")]
		JObject GetTournamentScores(Request request)
		{
			return Scores(request, "tournament_id");
		}

		[Route("GET", "/clan_war/scores")]
		JObject GetClanWarScores(Request request)
		{
			return Scores(request, "clan_war_id");
		}

		[Route("GET", "/boss_fight/scores")]
		JObject GetBossFightScores(Request request)
		{
			return Scores(request, "boss_fight_id");
		}
	}
}
