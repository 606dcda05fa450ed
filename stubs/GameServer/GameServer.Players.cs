// Stand-in for the game's web server: players among themselves. The users listed and found by name; friend requests
// (pending until the user asked asks back; then each is on the other's friends_list); blocks (the session user's
// blocks_list); push notifications, kept as they were sent. An id naming a user may also be the id of
// the user's player.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public readonly List<JObject> FriendRequests = new List<JObject>();
		public readonly List<JObject> PushNotifications = new List<JObject>();

		// the user of a user id or of a player id, or null
		JObject UserOf(string id)
		{
			JObject user, player;
			if (Users.TryGetValue(id, out user))
				return user;
			return Players.TryGetValue(id, out player) ? Users.GetValueOrDefault((string)player["user_id"]) : null;
		}

		// a user's list of user ids (friends_list, blocks_list), made when missing
		static JArray IdList(JObject user, string field)
		{
			if (!(user[field] is JArray))
				user[field] = new JArray();
			return (JArray)user[field];
		}

		static JObject Page(Request request, IEnumerable<JObject> rows)
		{
			long count = request.Long("count_per_page") > 0 ? request.Long("count_per_page") : 20;
			return Ok(new JArray(rows.Skip((int)(request.Long("page_index") * count)).Take((int)count)));
		}

		[Route("POST", "/friend/add")]
		JObject AddFriend(Request request)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			JObject to = UserOf(request["user_id"]);
			if (to == null || to == user)
				return Error(404, "No such user");
			string from = (string)user["_id"], toId = (string)to["_id"];
			if (IdList(user, "friends_list").Any(f => (string)f == toId))
				return Error(400, "Already friends");
			JObject asked = FriendRequests.FirstOrDefault(r => (string)r["user_id_from"] == toId && (string)r["user_id_to"] == from);
			if (asked != null)
			{
				FriendRequests.Remove(asked);
				IdList(user, "friends_list").Add(toId);
				IdList(to, "friends_list").Add(from);
				Touch(user);
				Touch(to);
			}
			else if (!FriendRequests.Any(r => (string)r["user_id_from"] == from && (string)r["user_id_to"] == toId))
			{
				FriendRequests.Add(new JObject
				{
					{ "_id", NewId() }, { "user_id_from", from }, { "user_id_to", toId }, { "name_from", user["name"] },
					{ "fb_id_from", user["fb_id"] }, { "status", "pending" }, { "created_at", Now() }, { "updated_at", Now() },
				});
			}
			return Ok(user);
		}

		[Route("POST", "/friend/remove")]
		JObject RemoveFriend(Request request)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			JObject other = UserOf(request["user_id"]);
			if (other == null)
				return Error(404, "No such user");
			string userId = (string)user["_id"], otherId = (string)other["_id"];
			FriendRequests.RemoveAll(r => (string)r["user_id_from"] == userId && (string)r["user_id_to"] == otherId || (string)r["user_id_from"] == otherId && (string)r["user_id_to"] == userId);
			foreach (JToken id in IdList(user, "friends_list").Where(f => (string)f == otherId).ToList())
				id.Remove();
			foreach (JToken id in IdList(other, "friends_list").Where(f => (string)f == userId).ToList())
				id.Remove();
			Touch(user);
			Touch(other);
			return Ok(user);
		}

		[Route("GET", "/friend/requests")]
		JObject GetFriendRequests(Request request)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			return Ok(new JArray(FriendRequests.Where(r => (string)r["user_id_to"] == (string)user["_id"])));
		}

		// the session user's friends; without accepted_only also the users it asked
		[Route("GET", "/friends")]
		JObject GetFriends(Request request)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			HashSet<string> ids = new HashSet<string>(IdList(user, "friends_list").Select(f => (string)f));
			if (!request.Bool("accepted_only"))
				ids.UnionWith(FriendRequests.Where(r => (string)r["user_id_from"] == (string)user["_id"]).Select(r => (string)r["user_id_to"]));
			return Page(request, Users.Values.Where(u => ids.Contains((string)u["_id"])));
		}

		JObject Push(JObject from, JObject to, Request request)
		{
			JObject push = new JObject
			{
				{ "_id", NewId() }, { "user_id", to["_id"] }, { "user_id_from", from["_id"] }, { "message", request["message"] },
				{ "title", request["title"] }, { "data", request["data"] }, { "created_at", Now() },
			};
			PushNotifications.Add(push);
			return push;
		}

		[Route("POST", "/push_notification/player")]
		JObject PushToPlayer(Request request)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			JObject to = UserOf(request["user_id"]);
			return to == null ? Error(404, "No such user") : Ok(Push(user, to, request));
		}

		[Route("POST", "/push_notification/friends")]
		JObject PushToFriends(Request request)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			JArray sent = new JArray();
			foreach (JToken id in IdList(user, "friends_list"))
			{
				JObject friend = UserOf((string)id);
				if (friend != null)
					sent.Add(Push(user, friend, request));
			}
			return Ok(sent);
		}

		[Route("GET", "/users")]
		JObject GetUsers(Request request)
		{
			return Page(request, Users.Values);
		}

		[Route("GET", "/users/find")]
		JObject FindUsers(Request request)
		{
			string text = request["text"];
			return Page(request, Users.Values.Where(u => request.Bool("partial")
				? ((string)u["name"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
				: string.Equals((string)u["name"], text, StringComparison.OrdinalIgnoreCase)));
		}

		[Route("POST", "/user/block")]
		JObject BlockUser(Request request)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			JObject other = UserOf(request["user_id"]);
			if (other == null || other == user)
				return Error(404, "No such user");
			if (!IdList(user, "blocks_list").Any(b => (string)b == (string)other["_id"]))
				IdList(user, "blocks_list").Add(other["_id"]);
			Touch(user);
			return Ok(user);
		}

		[Route("POST", "/user/block/remove")]
		JObject RemoveBlockUser(Request request)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			JObject other = UserOf(request["user_id"]);
			if (other == null)
				return Error(404, "No such user");
			foreach (JToken id in IdList(user, "blocks_list").Where(b => (string)b == (string)other["_id"]).ToList())
				id.Remove();
			Touch(user);
			return Ok(user);
		}

		[Route("GET", "/user/blocked_users")]
		JObject GetBlockedUsers(Request request)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			HashSet<string> ids = new HashSet<string>(IdList(user, "blocks_list").Select(b => (string)b));
			return Page(request, Users.Values.Where(u => ids.Contains((string)u["_id"])));
		}
	}
}
