// Stand-in for the game's web server: the accounts. A Facebook sign-in registers the user and their player on
// the first sign-in and opens a session (an access token that every request carries as "access_token").
// Authorise answers 200 with the user and player, 401 for an unknown session, 402 for one older than
// SessionDays, 403 for a banned player. Player routes change the session's player and answer with it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public const long StartingCredits = 10000;
		public const long StartingGems = 10;
		public const int SessionDays = 30;

		class Session
		{
			public string UserId;
			public DateTime Opened;
		}

		// users and players by _id; sessions by access token
		public readonly Dictionary<string, JObject> Users = new Dictionary<string, JObject>();
		public readonly Dictionary<string, JObject> Players = new Dictionary<string, JObject>();
		readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();

		// The user of the request's session, or null.
		public JObject SessionUser(Request request)
		{
			Session session;
			if (!sessions.TryGetValue(request["access_token"], out session))
				return null;
			JObject user;
			return Users.TryGetValue(session.UserId, out user) ? user : null;
		}

		// The player of the request's session, or null.
		public JObject SessionPlayer(Request request)
		{
			JObject user = SessionUser(request);
			JObject player;
			return user != null && Players.TryGetValue((string)user["player_id"], out player) ? player : null;
		}

		// Forgets every session of a user (tests: a session the server no longer knows).
		public void ForgetSessions(string userId)
		{
			lock (stateLock)
			{
				foreach (string token in sessions.Where(s => s.Value.UserId == userId).Select(s => s.Key).ToList())
					sessions.Remove(token);
			}
		}

		static void Touch(JObject record)
		{
			record["updated_at"] = Now();
		}

		[Route("POST", "/user/login_facebook")]
		JObject LoginFacebook(Request request)
		{
			string fbId = request["fb_id"];
			if (fbId.Length == 0 || request["fb_token"].Length == 0)
				return Error(400, "fb_id and fb_token are needed");
			JObject user = Users.Values.FirstOrDefault(u => (string)u["fb_id"] == fbId);
			string name = request["name"].Length > 0 ? request["name"] : "Player " + fbId.Substring(Math.Max(0, fbId.Length - 4));
			if (user == null)
			{
				string userId = NewId();
				string playerId = NewId();
				user = new JObject
				{
					{ "_id", userId }, { "name", name }, { "fb_id", fbId }, { "player_id", playerId },
					{ "country_code", request["locale"] }, { "images", new JObject() }, { "cover", new JObject() },
					{ "subscribed_news_channels", "" }, { "friends_list", new JArray() },
					{ "created_at", Now() }, { "updated_at", Now() },
				};
				JObject player = new JObject
				{
					{ "_id", playerId }, { "user_id", userId }, { "name", name }, { "fb_id", fbId },
					{ "country_code", request["locale"] }, { "credits", StartingCredits }, { "gems", StartingGems },
					{ "money_points", 0 }, { "tickets", 0 }, { "exp", 0 }, { "bank_credits", 0 }, { "bank_gems", 0 },
					{ "temporary_credits", 0 }, { "temporary_gems", 0 }, { "referral_code", "" }, { "referee_code", "" },
					{ "role", "player" }, { "status_message", "" }, { "banned", false }, { "banned_reason", "" },
					{ "key_value_data", new JObject() }, { "custom_data", new JObject() }, { "clan_info", new JObject() },
					{ "items", new JArray() }, { "sellable_item_ids", new JArray() },
					{ "created_at", Now() }, { "updated_at", Now() },
				};
				Users[userId] = user;
				Players[playerId] = player;
			}
			string token = NewId() + NewId();
			sessions[token] = new Session { UserId = (string)user["_id"], Opened = DateTime.UtcNow };
			return Ok(new JObject { { "access_token", token }, { "user", user }, { "player", Players[(string)user["player_id"]] } });
		}

		[Route("POST", "/user/authorize")]
		JObject Authorize(Request request)
		{
			Session session;
			if (!sessions.TryGetValue(request["access_token"], out session) || !Users.ContainsKey(session.UserId))
				return Error(401, "Unknown session");
			if ((DateTime.UtcNow - session.Opened).TotalDays > SessionDays)
			{
				sessions.Remove(request["access_token"]);
				return Error(402, "Session expired");
			}
			JObject user = Users[session.UserId];
			JObject player = Players[(string)user["player_id"]];
			if ((bool)player["banned"])
				return Error(403, "Banned", new JObject { { "player", player } });
			return Ok(new JObject { { "user", user }, { "player", player } });
		}

		[Route("POST", "/user/logout")]
		JObject Logout(Request request)
		{
			if (!sessions.Remove(request["access_token"]))
				return Error(401, "Unknown session");
			return Ok();
		}

		[Route("GET", "/user")]
		JObject GetUser(Request request)
		{
			JObject user = SessionUser(request);
			return user == null ? Error(401, "Unknown session") : Ok(user);
		}

		[Route("GET", "/player")]
		JObject GetPlayer(Request request)
		{
			JObject player = SessionPlayer(request);
			return player == null ? Error(401, "Unknown session") : Ok(player);
		}

		// By player id, or by the id of the player's user.
		[Route("GET", "/player/info")]
		JObject GetPlayerInfo(Request request)
		{
			string id = request["player_id"];
			JObject player;
			if (Players.TryGetValue(id, out player))
				return Ok(player);
			JObject user;
			if (Users.TryGetValue(id, out user) && Players.TryGetValue((string)user["player_id"], out player))
				return Ok(player);
			return Error(404, "No such player");
		}

		[Route("POST", "/player/referral_code")]
		JObject UpdateReferralCode(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			string code = request["referral_code"];
			if (code.Length == 0)
				return Error(400, "referral_code is needed");
			if (Players.Values.Any(p => p != player && (string)p["referral_code"] == code))
				return Error(409, "The referral code is taken");
			player["referral_code"] = code;
			Touch(player);
			return Ok(player);
		}

		// The referee is the player whose referral code this is; answered at the top level as the referral box
		// reads it: {code, player, referee_player} (and data: the player).
		[Route("POST", "/player/referee_code")]
		JObject UpdateRefereeCode(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			string code = request["referee_code"];
			if ((string)player["referee_code"] != string.Empty)
				return Error(400, "The referee is already set");
			JObject referee = Players.Values.FirstOrDefault(p => p != player && code.Length > 0 && (string)p["referral_code"] == code);
			if (referee == null)
				return Error(404, "No player has this referral code");
			player["referee_code"] = code;
			player["referee_player"] = new JObject { { "_id", referee["_id"] }, { "name", referee["name"] }, { "fb_id", referee["fb_id"] } };
			Touch(player);
			JObject answer = Ok(player);
			answer["player"] = player;
			answer["referee_player"] = player["referee_player"];
			return answer;
		}

		JObject AddToBalance(Request request, string field)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			long amount = request.Long("amount");
			long balance = (long)player[field];
			if (balance + amount < 0)
				return Error(400, "Not enough " + field);
			player[field] = balance + amount;
			RecordReferralWin(player, field, amount, request);
			Touch(player);
			return Ok(player);
		}

		[Route("POST", "/player/credits/add")]
		JObject AddCredits(Request request)
		{
			return AddToBalance(request, "credits");
		}

		[Route("POST", "/player/gems/add")]
		JObject AddGems(Request request)
		{
			return AddToBalance(request, "gems");
		}

		[Route("POST", "/player/custom_data/add")]
		JObject AddCustomData(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject data = (JObject)player["custom_data"];
			string key = request["key"];
			data[key] = (data[key] != null && data[key].Type == JTokenType.Integer ? (long)data[key] : 0) + request.Long("value");
			Touch(player);
			return Ok(player);
		}

		[Route("POST", "/player/custom_data")]
		JObject UpdateCustomData(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			((JObject)player["custom_data"])[request["key"]] = request["value"];
			Touch(player);
			return Ok(player);
		}

		[Route("POST", "/player/credits/transfer")]
		JObject TransferCredits(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			long amount = request.Long("amount");
			JObject to = UserOf(request["to_player_id"]);
			if (to == null || !Players.TryGetValue((string)to["player_id"], out to) || to == player)
				return Error(404, "No such player");
			if (amount <= 0 || (long)player["credits"] < amount)
				return Error(400, "Not enough credits");
			player["credits"] = (long)player["credits"] - amount;
			to["credits"] = (long)to["credits"] + amount;
			Touch(player);
			Touch(to);
			return Ok(player);
		}

		// table money: amount of credits (or gems) put aside as temporary_credits (temporary_gems)
		[Route("POST", "/player/temporary/exchange")]
		JObject ExchangeToTemporary(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			string field = request["currency"] == "gems" ? "gems" : "credits";
			long amount = request.Long("amount");
			if (amount <= 0 || (long)player[field] < amount)
				return Error(400, "Not enough " + field);
			player[field] = (long)player[field] - amount;
			player["temporary_" + field] = (long)player["temporary_" + field] + amount;
			Touch(player);
			return Ok(player);
		}

		[Route("POST", "/player/temporary/refund")]
		JObject RefundTemporary(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			foreach (string field in new[] { "credits", "gems" })
			{
				player[field] = (long)player[field] + (long)player["temporary_" + field];
				player["temporary_" + field] = 0;
			}
			Touch(player);
			return Ok(player);
		}

		[Route("POST", "/player/ban")]
		JObject BanPlayer(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			player["banned"] = true;
			player["banned_reason"] = request["reason"];
			Touch(player);
			return Ok(player);
		}
	}
}
