// Stand-in for the game's web server: the news. The articles and their categories are the server's content, read
// from News.json beside the program. GET /news gives the articles of a news type (its slug: "local",
// "international"; all without one) and, when the user names subscribed categories, only the articles in one of them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public readonly JObject NewsContent = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "News.json")));

		[Route("GET", "/news")]
		JObject GetNews(Request request)
		{
			string subscribed = request["category_news_ids"];
			IEnumerable<JObject> news = NewsContent["news"].Cast<JObject>()
				.Where(n => request["news_type"].Length == 0 || (string)n["news_type"]["slug"] == request["news_type"])
				.Where(n => subscribed.Length == 0 || n["category_news_ids"].Any(id => subscribed.Contains((string)id)));
			long count = request.Long("count_per_page") > 0 ? request.Long("count_per_page") : 10;
			string orderBy = request["order_by"].Length > 0 ? request["order_by"] : "updated_at";
			IEnumerable<JObject> sorted = news.OrderBy(n => (string)n[orderBy]);
			if (request.Long("order") < 0)
				sorted = sorted.Reverse();
			return Ok(new JArray(sorted.Skip((int)(request.Long("page_index") * count)).Take((int)count)));
		}

		[Route("GET", "/news/categories")]
		JObject GetNewsCategories(Request request)
		{
			return Ok(NewsContent["categories"]);
		}

		// the session user's subscribed_news_channels: the category ids, comma separated
		JObject NewsChannel(Request request, bool subscribe)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			string id = request["category_news_id"];
			if (!NewsContent["categories"].Any(c => (string)c["_id"] == id))
				return Error(404, "No such category");
			List<string> ids = ((string)user["subscribed_news_channels"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			ids.Remove(id);
			if (subscribe)
				ids.Add(id);
			user["subscribed_news_channels"] = string.Join(",", ids);
			Touch(user);
			return Ok(user);
		}

		[Route("POST", "/user/news_channel/subscribe")]
		JObject SubscribeNewsChannel(Request request)
		{
			return NewsChannel(request, true);
		}

		[Route("POST", "/user/news_channel/unsubscribe")]
		JObject UnSubscribeNewsChannel(Request request)
		{
			return NewsChannel(request, false);
		}
	}
}
