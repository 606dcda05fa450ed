// Stand-in for the game's web server: clans. A clan is {_id, name, description, logo_type, owner_id, credits, gems,
// members (player ids), active}; its members' players carry its clan_id and clan_info {_id, name, logo_type}. Its chat
// lines and the requests to join it are kept beside it. The requests that change the session's player (create,
// donate, distribute, destroy, leave) answer with the changed player as "player" too. Also the players' items.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		// clans by _id; chat lines and join requests, each with its clan_id
		public readonly Dictionary<string, JObject> Clans = new Dictionary<string, JObject>();
		public readonly List<JObject> ClanMessages = new List<JObject>();
		public readonly List<JObject> ClanRequests = new List<JObject>();

		// The clan of the request's session player, or null.
		JObject SessionClan(Request request, out JObject player)
		{
			player = SessionPlayer(request);
			JObject clan;
			return player != null && Clans.TryGetValue((string)player["clan_id"] ?? "", out clan) ? clan : null;
		}

		// A player becomes a member of a clan (no route does this: the clients neither send nor accept join requests).
		public void AddClanMember(string clanId, string playerId)
		{
			lock (stateLock)
			{
				((JArray)Clans[clanId]["members"]).Add(playerId);
				SetClan(Players[playerId], Clans[clanId]);
			}
		}

		// A player joins a clan (or leaves it, clan null).
		static void SetClan(JObject player, JObject clan)
		{
			player["clan_id"] = clan == null ? "" : (string)clan["_id"];
			player["clan_info"] = clan == null ? new JObject() : new JObject { { "_id", clan["_id"] }, { "name", clan["name"] }, { "logo_type", clan["logo_type"] } };
			Touch(player);
		}

		static JObject WithPlayer(JObject answer, JObject player)
		{
			answer["player"] = player;
			return answer;
		}

		static JArray Page(IEnumerable<JObject> items, Request request)
		{
			long count = request.Params.ContainsKey("count_per_page") ? request.Long("count_per_page") : 10;
			return new JArray(items.Skip((int)(request.Long("page_index") * count)).Take((int)count));
		}

		[Route("POST", "/clan/create")]
		JObject CreateClan(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			if (Clans.ContainsKey((string)player["clan_id"] ?? ""))
				return Error(400, "The player has a clan already");
			if (request["name"].Length == 0)
				return Error(400, "name is needed");
			string field = request.Bool("is_credits") ? "credits" : "gems";
			long price = request.Long("price");
			if (price < 0 || (long)player[field] < price)
				return Error(400, "Not enough " + field);
			player[field] = (long)player[field] - price;
			JObject clan = new JObject
			{
				{ "_id", NewId() }, { "name", request["name"] }, { "description", request["description"] },
				{ "logo_type", request["logo_type"] }, { "owner_id", player["_id"] }, { "credits", 0 }, { "gems", 0 },
				{ "members", new JArray(player["_id"]) }, { "active", true }, { "created_at", Now() }, { "updated_at", Now() },
			};
			Clans[(string)clan["_id"]] = clan;
			SetClan(player, clan);
			return WithPlayer(Ok(clan), player);
		}

		[Route("GET", "/clan")]
		JObject GetClan(Request request)
		{
			JObject player;
			JObject clan = SessionClan(request, out player);
			return clan == null ? Error(404, "The player has no clan") : Ok(clan);
		}

		[Route("GET", "/clan/messages")]
		JObject GetClanMessages(Request request)
		{
			JObject player;
			JObject clan = SessionClan(request, out player);
			if (clan == null)
				return Error(404, "The player has no clan");
			return Ok(new JArray(ClanMessages.Where(m => (string)m["clan_id"] == (string)clan["_id"])));
		}

		[Route("POST", "/clan/message")]
		JObject AddClanMessage(Request request)
		{
			JObject player;
			JObject clan = SessionClan(request, out player);
			if (clan == null)
				return Error(404, "The player has no clan");
			JObject message = new JObject
			{
				{ "_id", NewId() }, { "clan_id", clan["_id"] }, { "player_id", player["_id"] }, { "player_name", player["name"] },
				{ "fb_id", player["fb_id"] }, { "badge_url", player["key_value_data"]?["badge_url"] ?? "" },
				{ "message", request["message"] }, { "sticker_id", request["sticker_id"] }, { "sticker_url", request["sticker_url"] },
				{ "created_at", Now() }, { "updated_at", Now() },
			};
			ClanMessages.Add(message);
			return Ok(message);
		}

		[Route("POST", "/clan/donate")]
		JObject DonateToClan(Request request)
		{
			JObject player;
			JObject clan = SessionClan(request, out player);
			if (clan == null)
				return Error(404, "The player has no clan");
			long credits = request.Long("credits"), gems = request.Long("gems");
			if (credits < 0 || gems < 0 || credits + gems == 0)
				return Error(400, "Nothing to donate");
			if ((long)player["credits"] < credits || (long)player["gems"] < gems)
				return Error(400, "Not enough credits or gems");
			player["credits"] = (long)player["credits"] - credits;
			player["gems"] = (long)player["gems"] - gems;
			clan["credits"] = (long)clan["credits"] + credits;
			clan["gems"] = (long)clan["gems"] + gems;
			Touch(player);
			Touch(clan);
			return WithPlayer(Ok(clan), player);
		}

		// The funds are shared out evenly among the members; what does not divide stays with the clan.
		[Route("POST", "/clan/distribute")]
		JObject DistributeToClanMembers(Request request)
		{
			JObject player;
			JObject clan = SessionClan(request, out player);
			if (clan == null)
				return Error(404, "The player has no clan");
			if ((string)clan["owner_id"] != (string)player["_id"])
				return Error(403, "Only the owner distributes the funds");
			List<JObject> members = ((JArray)clan["members"]).Select(id => Players.TryGetValue((string)id, out JObject p) ? p : null).Where(p => p != null).ToList();
			foreach (string field in new[] { "credits", "gems" })
			{
				long share = (long)clan[field] / members.Count;
				foreach (JObject member in members)
					member[field] = (long)member[field] + share;
				clan[field] = (long)clan[field] - share * members.Count;
			}
			members.ForEach(Touch);
			Touch(clan);
			return WithPlayer(Ok(clan), player);
		}

		// The clan is gone for every member, with its chat lines and join requests.
		[Route("POST", "/clan/destroy")]
		JObject DestroyClan(Request request)
		{
			JObject player;
			JObject clan = SessionClan(request, out player);
			if (clan == null)
				return Error(404, "The player has no clan");
			if ((string)clan["owner_id"] != (string)player["_id"])
				return Error(403, "Only the owner destroys the clan");
			string id = (string)clan["_id"];
			foreach (JObject member in Players.Values.Where(p => (string)p["clan_id"] == id))
				SetClan(member, null);
			Clans.Remove(id);
			ClanMessages.RemoveAll(m => (string)m["clan_id"] == id);
			ClanRequests.RemoveAll(r => (string)r["clan_id"] == id);
			return WithPlayer(Ok(new JObject()), player);
		}

		[Route("POST", "/clan/leave")]
		JObject LeaveClan(Request request)
		{
			JObject player;
			JObject clan = SessionClan(request, out player);
			if (clan == null)
				return Error(404, "The player has no clan");
			if ((string)clan["owner_id"] == (string)player["_id"])
				return Error(400, "The owner destroys the clan instead");
			((JArray)clan["members"]).Where(id => (string)id == (string)player["_id"]).ToList().ForEach(id => id.Remove());
			SetClan(player, null);
			Touch(clan);
			return WithPlayer(Ok(clan), player);
		}

		[Route("GET", "/clans")]
		JObject GetAllClans(Request request)
		{
			return Ok(Page(Clans.Values, request));
		}

		[Route("GET", "/clans/find")]
		JObject FindClans(Request request)
		{
			string text = request["text"];
			return Ok(Page(Clans.Values.Where(c => ((string)c["name"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0), request));
		}

		[Route("GET", "/clan/members")]
		JObject GetClanMembers(Request request)
		{
			JObject player;
			JObject clan = SessionClan(request, out player);
			if (clan == null)
				return Error(404, "The player has no clan");
			return Ok(new JArray(((JArray)clan["members"]).Where(id => Players.ContainsKey((string)id)).Select(id => Players[(string)id])));
		}

		// The requests to join the clan that the session's player owns (none for anyone else).
		[Route("GET", "/clan/requests")]
		JObject GetClanRequests(Request request)
		{
			JObject player;
			JObject clan = SessionClan(request, out player);
			if (player == null)
				return Error(401, "Unknown session");
			if (clan == null || (string)clan["owner_id"] != (string)player["_id"])
				return Ok(new JArray());
			return Ok(new JArray(ClanRequests.Where(r => (string)r["clan_id"] == (string)clan["_id"])));
		}

		[Route("POST", "/player/items/add")]
		JObject AddItem(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			if (request["item_id"].Length == 0)
				return Error(400, "item_id is needed");
			((JArray)player["items"]).Add(request["item_id"]);
			Touch(player);
			return Ok(player);
		}
	}
}
