// Stand-in for the game's web server: what a table sends about another player. The dealer settles the round of
// a player who left the table (credits or gems added to that player by id) and records each such hand as a game
// event (the dealer's and the player's cards and what changed hands).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public readonly List<JObject> GameEvents = new List<JObject>();

		JObject AddToPlayerById(Request request, string field)
		{
			if (SessionPlayer(request) == null)
				return Error(401, "Unknown session");
			JObject player;
			if (!Players.TryGetValue(request["player_id"], out player))
				return Error(404, "No such player");
			player[field] = (long)player[field] + request.Long("amount");
			Touch(player);
			return Ok(player);
		}

		[Route("POST", "/player/credits/add_for_player")]
		JObject AddCreditsForPlayer(Request request)
		{
			return AddToPlayerById(request, "credits");
		}

		[Route("POST", "/player/gems/add_for_player")]
		JObject AddGemsForPlayer(Request request)
		{
			return AddToPlayerById(request, "gems");
		}

		[Route("POST", "/game_event")]
		JObject AddGameEvent(Request request)
		{
			if (SessionPlayer(request) == null)
				return Error(401, "Unknown session");
			JObject gameEvent = new JObject { { "_id", NewId() }, { "created_at", Now() } };
			foreach (string key in new[] { "game_type", "dealer_id", "dealer_cards", "dealer_scores", "player_id", "player_cards", "player_scores" })
				gameEvent[key] = request[key];
			gameEvent["credits"] = request.Long("credits");
			gameEvent["gems"] = request.Long("gems");
			GameEvents.Add(gameEvent);
			return Ok(gameEvent);
		}
	}
}
