/*
 * Models news categories and news articles read from server JSON and sends the news and category
 * list requests. PR_News.SetData parses the article and joins the "mm" entry of each category
 * object into strCategories. It then converts the title and description with PR_CodeConverter and
 * calls CastData. The image properties pick a sized URL from the images object and fall back to
 * image_url. The static requests forward to Internal methods on a new instance, which use
 * callBackDefault when the caller gives no callback.
 */
using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	////////////////////////////////////////////////////////////////////////
	/// News Category
	////////////////////////////////////////////////////////////////////////
	public class PR_NewsCategory : PR_Resource {
		/// <summary>
		/// title is kept as a JObject and news_ids as the raw JArray from the server.
		/// </summary>
		public JObject title;
		public string slug;
		public JArray news_ids;

		public PR_NewsCategory() : base() {
		}

		public PR_NewsCategory(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {

			base.SetData(data);

			this.title = PR_Utility.ParseHashtable(data, "title");
			this.slug = PR_Utility.ParseString(data, "slug");
			this.news_ids = PR_Utility.ParseArray(data, "news_ids");
		}
	}
		
	////////////////////////////////////////////////////////////////////////
	/// News
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// News article parsed from the server, with its categories joined into one display string.
	/// </summary>
	public class PR_News : BaseEnhancedScrollerData {
		public string title;
		public string slug;
		public string description; 
		public string author_id;
		public string news_type_id;
		public string image_url;
		public string video_url;
		public string original_link;
		public string reference_link;
		public JObject author;
		public JObject news_type;
		public JObject images;
		public JArray category_news;
		public JArray category_news_ids;
		public DateTime posted_at;

		public string strCategories = string.Empty;

		//////////////////////////////////////////////////////////////////////////////////
		// Constructor & Destructor
		//////////////////////////////////////////////////////////////////////////////////
		public PR_News() : base() {
		}

		/// <summary>
		/// Only this constructor sets socialType to News; the parameterless one used by the static
		/// requests does not set it.
		/// </summary>
		public PR_News(JObject data) {
			this.socialType = SocialType.News;
			SetData(data);
		}

		public override void SetData(JObject data) {

			base.SetData(data);

			this.title = PR_Utility.ParseString(data, "title");
			this.slug = PR_Utility.ParseString(data, "slug");
			this.description = PR_Utility.ParseString(data, "description");
			this.author_id = PR_Utility.ParseString(data, "author_id");
			this.news_type_id = PR_Utility.ParseString(data, "news_type_id");
			this.image_url = PR_Utility.ParseString(data, "image_url");
			this.video_url = PR_Utility.ParseString(data, "video_url");
			this.original_link = PR_Utility.ParseString(data, "original_link");
			this.reference_link = PR_Utility.ParseString(data, "reference_link");
			this.author = PR_Utility.ParseHashtable(data, "author");
			this.news_type = PR_Utility.ParseHashtable(data, "news_type");
			this.category_news = PR_Utility.ParseArray(data, "category_news");
			this.category_news_ids = PR_Utility.ParseArray(data, "category_news_ids");

			// Builds strCategories from the "mm" value of each JObject in category_news, separated
			// by " |". Other token types are skipped and do not advance index. For two categories
			// with values A and B, the result is "A |B".
			if(this.category_news.Count>0){
				int index = 0;
				foreach (JToken cat in this.category_news) {
					if (cat.GetType () == typeof(JObject)) {
						if (index == 0) {
							this.strCategories += PR_Utility.ParseString ((JObject)cat, "mm");
						} else {
							this.strCategories = strCategories + " |" + PR_Utility.ParseString ((JObject)cat, "mm");
						}
						index++;
					}
				}
			}


			// Conversion happens after parsing and before CastData is called, so CastData runs on
			// the converted title and description.
			this.title = PR_CodeConverter.ConvertUnicodeToZawgyi (this.title);
			this.description = PR_CodeConverter.ConvertUnicodeToZawgyi (this.description);
			this.posted_at = PR_Utility.ParseDate(data, "posted_at");
			this.CastData ();
		}

		/// <summary>
		/// Returns the "image_url_100" entry of images, or image_url when that entry is null or
		/// empty; ImageLarge does the same with "image_url_300".
		/// </summary>
		public string ImageSmall{
			get{
				string url = PR_Utility.ParseString (this.images, "image_url_100");
				if (string.IsNullOrEmpty(url)) {
					url = this.image_url;
				}
				return url;
			}
		}

		public string ImageLarge{
			get{
				string url = PR_Utility.ParseString (this.images, "image_url_300");
				if (string.IsNullOrEmpty(url)) {
					url = this.image_url;
				}
				return url;
			}
		}

		/// <summary>
		/// By default, results are sorted by updated_at with order -1, starting at page 0 with 10
		/// items per page.
		/// </summary>
		public static void GetNews(string news_type,string order_by = "updated_at", int order = -1, int page_index = 0, int count_per_page = 10, Func<WWW,int> callbackFunction = null) {
			new PR_News ().GetNewsInternal ( news_type, order_by, order, page_index, count_per_page, callbackFunction);
		}
			
		public static void GetCategories(Func<WWW,int> callbackFunction = null) {
			new PR_News ().GetCategoriesInternal (callbackFunction);
		}

		public void GetNewsInternal(string news_type,string order_by = "updated_at", int order = -1, int page_index = 0, int count_per_page = 10, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);

			// news_type is sent only when it is non-empty.
			if (!string.IsNullOrEmpty (news_type)) {
				data.Add ("news_type", news_type);
			}

			// The user's subscribed_news_channels are sent as category_news_ids only when longer
			// than 10 characters; an empty value, or one such as "abc", is left out.
			string cat = PR_User.User.subscribed_news_channels; 
			if (string.IsNullOrEmpty (cat) == false && cat.Length > 10) {
				data.Add ("category_news_ids", cat);
			}

			data.Add ("order_by", order_by);
			data.Add ("order", order);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);

			if (callbackFunction == null) {
				PR_Resource.Get ("/news", data, this.callBackDefault);
			} else {
				PR_Resource.Get ("/news", data, callbackFunction);
			}
			
		}
		/// <summary>
		/// Sends only the app details to /news/categories.
		/// </summary>
		public void GetCategoriesInternal(Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			if (callbackFunction == null) {
				PR_Resource.Get ("/news/categories", data, this.callBackDefault);
			} else {
				PR_Resource.Get ("/news/categories", data, callbackFunction);
			}
		}
	}
}
