// Stand-in for the game's web server: chat. Lines of a room's chat (game type and room; "banned" keeps the lines
// that the client's bad-word gate stopped) are kept as the session's player wrote them, with its name, Facebook id
// and badge, and read back newest first.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public readonly List<JObject> ChatMessages = new List<JObject>();

		// a new chat line of the session's player
		static JObject ChatLine(JObject player, Request request)
		{
			return new JObject
			{
				{ "_id", NewId() }, { "player_id", player["_id"] }, { "player_name", player["name"] }, { "fb_id", player["fb_id"] },
				{ "badge_url", player["key_value_data"]?["badge_url"] ?? "" }, { "message", request["message"] },
				{ "sticker_id", request["sticker_id"] }, { "sticker_url", request["sticker_url"] },
				{ "created_at", Now() }, { "updated_at", Now() },
			};
		}

		[Route("POST", "/chat_message")]
		JObject CreateChatMessage(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject line = ChatLine(player, request);
			line["locale"] = request["locale"];
			line["game_type"] = request["game_type"];
			line["room"] = request["room"];
			ChatMessages.Add(line);
			return Ok(line);
		}

		[Route("GET", "/chat_messages")]
		JObject GetChatMessages(Request request)
		{
			return Page(request, ChatMessages.Where(m => (string)m["game_type"] == request["game_type"] && (string)m["room"] == request["room"]).Reverse());
		}
	}
}
