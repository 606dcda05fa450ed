// Stand-in for the game's web server: the banks of multiplayer rooms. A banker's room is stored with its bank
// (coins or gems); a banker who left the room without it being settled gets the bank back, less the share the
// request names, when their client next checks for refunds (the main menu does on connecting).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		// rooms by room_id
		public readonly Dictionary<string, JObject> MultiplayerRooms = new Dictionary<string, JObject>();

		[Route("POST", "/multiplayer_rooms")]
		JObject CreateOrUpdateMultiplayerRoom(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			string roomId = request["room_id"];
			if (roomId.Length == 0)
				return Error(400, "room_id is needed");
			JObject room;
			if (!MultiplayerRooms.TryGetValue(roomId, out room))
			{
				room = new JObject { { "_id", NewId() }, { "room_id", roomId }, { "refunded", false }, { "created_at", Now() } };
				MultiplayerRooms[roomId] = room;
			}
			room["player_id"] = (string)player["_id"];
			room["bank_money"] = request.Long("bank_money");
			room["bank_full_money"] = request.Long("bank_full_money");
			room["is_coins"] = request.Bool("is_coins");
			Touch(room);
			return Ok(room);
		}

		// Answers the session's player; the bank of the named room comes back to its banker once.
		[Route("POST", "/multiplayer_room/check_refunds")]
		JObject CheckRefundsForPlayer(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject room;
			if (MultiplayerRooms.TryGetValue(request["room_id"], out room) && !(bool)room["refunded"]
				&& (string)room["player_id"] == (string)player["_id"])
			{
				long refund = (long)Math.Floor((long)room["bank_money"] * (1 - request.Double("percentage_to_reduce")));
				string field = (bool)room["is_coins"] ? "credits" : "gems";
				player[field] = (long)player[field] + Math.Max(0, refund);
				room["refunded"] = true;
				Touch(room);
				Touch(player);
			}
			return Ok(player);
		}

		[Route("POST", "/multiplayer_room/mark_as_refunded")]
		JObject MarkMultiplayerRoomAsRefunded(Request request)
		{
			JObject room;
			if (!MultiplayerRooms.TryGetValue(request["room_id"], out room))
				return Error(404, "No such room");
			room["refunded"] = true;
			Touch(room);
			return Ok(room);
		}
	}
}
