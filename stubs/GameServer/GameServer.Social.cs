// Stand-in for the game's web server: the social timeline. Records are posts (type "post"), shares of a post
// (type "activity") and notifications of a like, share or comment (type "notification", wrapping the post as it
// is now in "post"). Likes, shares and comments go to the post that a record names in post_id; a user shares a
// post once; only the author edits or deletes a post, and a deleted post takes its shares and notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public readonly List<JObject> SocialPosts = new List<JObject>();

		static JObject SocialUser(JObject user)
		{
			return new JObject { { "id", user["_id"] }, { "name", user["name"] },
				{ "avatar", new JObject { { "small", (string)user["images"]?["small"] ?? "" } } } };
		}

		JObject NewSocialRecord(Request request, JObject user, string type, string activityType, string postId)
		{
			string id = NewId();
			JObject record = new JObject
			{
				{ "_id", id }, { "type", type }, { "activity_type", activityType }, { "user_id", user["_id"] },
				{ "user", SocialUser(user) }, { "application", new JObject { { "name", request["application"] } } },
				{ "post_id", postId ?? id }, { "action_time", Now() }, { "created_at", Now() }, { "updated_at", Now() },
			};
			SocialPosts.Add(record);
			return record;
		}

		// a record as answered: a share shows its post's text and counts, a notification the post as it is now
		JObject SocialView(JObject record)
		{
			JObject post = SocialPosts.FirstOrDefault(p => (string)p["_id"] == (string)record["post_id"]);
			if (post == null || post == record)
				return record;
			JObject view = (JObject)record.DeepClone();
			if ((string)record["type"] == "notification")
				view["post"] = post;
			else
				foreach (string key in new[] { "text", "liked_users", "shared_users", "comments" })
					view[key] = post[key];
			return view;
		}

		// the post that a record's likes, shares and comments go to
		JObject SocialTarget(Request request)
		{
			JObject record = SocialPosts.FirstOrDefault(p => (string)p["_id"] == request["social_post_id"]);
			return record == null ? null : SocialPosts.FirstOrDefault(p => (string)p["_id"] == (string)record["post_id"]);
		}

		// by updated_at, newest first when the order asked is -1
		static IEnumerable<JObject> ByUpdate(IEnumerable<JObject> records, Request request)
		{
			IEnumerable<JObject> sorted = records.OrderBy(r => (string)r["updated_at"]);
			return request.Long("order") < 0 ? sorted.Reverse() : sorted;
		}

		[Route("GET", "/social_posts")]
		JObject GetSocialPosts(Request request)
		{
			HashSet<string> ids = new HashSet<string>(request["user_ids"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			bool notifications = request["types"].Split(',').Contains("notifications");
			IEnumerable<JObject> records = SocialPosts.Where(r => ids.Contains((string)r["user_id"])
				&& ((string)r["type"] == "notification") == notifications
				&& (request["post_type"].Length == 0 || (string)r["post_type"] == request["post_type"]));
			return Ok(Page(ByUpdate(records.Select(SocialView), request), request));
		}

		[Route("GET", "/social_post")]
		JObject GetSocialPost(Request request)
		{
			JObject record = SocialPosts.FirstOrDefault(p => (string)p["_id"] == request["social_post_id"]);
			return record == null ? Error(404, "No such post") : Ok(SocialView(record));
		}

		[Route("POST", "/social_post")]
		JObject AddSocialPost(Request request)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			JObject post = NewSocialRecord(request, user, "post", "activity_post", null);
			post["post_type"] = request["post_type"];
			post["title"] = post["activity_description"] = request["title"];
			post["text"] = request["text"];
			post["liked_users"] = new JArray();
			post["shared_users"] = new JArray();
			post["comments"] = new JArray();
			return Ok(post);
		}

		// the session user's own post, or an error answer
		JObject OwnPost(Request request, out JObject error)
		{
			JObject user = SessionUser(request);
			JObject post = SocialPosts.FirstOrDefault(p => (string)p["_id"] == request["social_post_id"] && (string)p["type"] == "post");
			error = user == null ? Error(401, "Unknown session") : post == null ? Error(404, "No such post")
				: (string)post["user_id"] != (string)user["_id"] ? Error(403, "Not your post") : null;
			return post;
		}

		[Route("POST", "/social_post/update")]
		JObject UpdateSocialPost(Request request)
		{
			JObject error;
			JObject post = OwnPost(request, out error);
			if (error != null)
				return error;
			post["title"] = post["activity_description"] = request["title"];
			post["text"] = request["text"];
			Touch(post);
			return Ok(post);
		}

		[Route("POST", "/social_post/delete")]
		JObject DeleteSocialPost(Request request)
		{
			JObject error;
			JObject post = OwnPost(request, out error);
			if (error != null)
				return error;
			SocialPosts.RemoveAll(r => (string)r["post_id"] == (string)post["_id"]);
			return Ok();
		}

		// a like (or with like false, taking it back), a share or a comment of the session user on a post
		JObject SocialAction(Request request, string kind, Func<JObject, JObject, JObject> act)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			JObject post = SocialTarget(request);
			if (post == null)
				return Error(404, "No such post");
			JObject error = act(user, post);
			if (error != null)
				return error;
			if (kind != null)
				NewSocialRecord(request, user, "notification", kind, (string)post["_id"]);
			Touch(post);
			return Ok(post);
		}

		[Route("POST", "/social_post/like")]
		JObject LikeSocialPost(Request request)
		{
			bool like = request.Bool("like");
			return SocialAction(request, like ? "like" : null, (user, post) =>
			{
				JArray liked = (JArray)post["liked_users"];
				foreach (JToken id in liked.Where(u => (string)u == (string)user["_id"]).ToList())
					id.Remove();
				if (like)
					liked.Add(user["_id"]);
				return null;
			});
		}

		[Route("POST", "/social_post/share")]
		JObject ShareSocialPost(Request request)
		{
			return SocialAction(request, "share", (user, post) =>
			{
				JArray shared = (JArray)post["shared_users"];
				if (shared.Any(u => (string)u == (string)user["_id"]))
					return Error(409, "Already shared");
				shared.Add(user["_id"]);
				JObject share = NewSocialRecord(request, user, "activity", "activity_share", (string)post["_id"]);
				share["post_type"] = post["post_type"];
				share["activity_description"] = request["message"];
				return null;
			});
		}

		[Route("POST", "/social_post/comment")]
		JObject CommentSocialPost(Request request)
		{
			return SocialAction(request, "comment", (user, post) =>
			{
				if (request["text"].Length == 0)
					return Error(400, "text is needed");
				((JArray)post["comments"]).Add(new JObject { { "_id", NewId() }, { "user", SocialUser(user) },
					{ "text", request["text"] }, { "created_at", Now() }, { "updated_at", Now() } });
				return null;
			});
		}

		[Route("GET", "/social_post/comments")]
		JObject GetSocialPostComments(Request request)
		{
			JObject post = SocialTarget(request);
			return post == null ? Error(404, "No such post") : Ok(Page(ByUpdate(((JArray)post["comments"]).Cast<JObject>(), request), request));
		}
	}
}
