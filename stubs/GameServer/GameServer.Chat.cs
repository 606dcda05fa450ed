// Stand-in for the game's web server: chat. Lines of a room's chat (game type and room; "banned" keeps the lines
// that the client's bad-word gate stopped) are kept as the session's player wrote them, with its name, Facebook id
// and badge, and read back newest first; so are the lines between two players. In-game gifts: those on offer, and
// each one sent from a seat to another, kept as a transaction between the two players.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public readonly List<JObject> ChatMessages = new List<JObject>();
		public readonly List<JObject> PrivateMessages = new List<JObject>();
		public readonly List<JObject> IngameGifts = new List<JObject>();
		public readonly List<JObject> IngameGiftTransactions = new List<JObject>();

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

		[Route("POST", "/chat_private_message")]
		JObject CreatePrivateMessage(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject to = Players.GetValueOrDefault(request["to_player_id"]);
			if (to == null)
				return Error(404, "No such player");
			JObject line = ChatLine(player, request);
			line["player_id_from"] = player["_id"];
			line["player_name_from"] = player["name"];
			line["player_id_to"] = to["_id"];
			PrivateMessages.Add(line);
			return Ok(line);
		}

		// the lines between the session's player and another player
		[Route("GET", "/chat_private_messages")]
		JObject GetPrivateMessages(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			string me = (string)player["_id"], other = request["player_id"];
			return Page(request, PrivateMessages.Where(m => (string)m["player_id_from"] == me && (string)m["player_id_to"] == other
				|| (string)m["player_id_from"] == other && (string)m["player_id_to"] == me).Reverse());
		}

		[Route("GET", "/ingame_gifts")]
		JObject GetIngameGifts(Request request)
		{
			return Page(request, IngameGifts.Where(g => request["type"].Length == 0 || (string)g["type"] == request["type"]));
		}

		[Route("POST", "/ingame_gift/send")]
		JObject SendIngameGift(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject gift = IngameGifts.FirstOrDefault(g => (string)g["_id"] == request["ingame_gift_id"]);
			if (gift == null)
				return Error(404, "No such gift");
			List<JObject> receivers = request["receiver_ids"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => Players.GetValueOrDefault(id)).ToList();
			if (receivers.Count == 0 || receivers.Contains(null))
				return Error(404, "No such player");
			JArray sent = new JArray();
			foreach (JObject to in receivers)
			{
				JObject transaction = new JObject
				{
					{ "_id", NewId() }, { "player_id_from", player["_id"] }, { "player_id_to", to["_id"] },
					{ "sender_name", player["name"] }, { "receiver_name", to["name"] }, { "sender_fb_id", player["fb_id"] },
					{ "receiver_fb_id", to["fb_id"] }, { "ingame_gift_id", gift["_id"] }, { "ingame_gift", gift }, { "created_at", Now() },
				};
				IngameGiftTransactions.Add(transaction);
				sent.Add(transaction);
			}
			return Ok(sent);
		}
	}
}
