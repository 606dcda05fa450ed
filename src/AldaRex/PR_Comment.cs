using System;
using UnityEngine;
using System.Collections;

namespace AldaRex {
	/// <summary>
	/// A comment on a social post: its text and who wrote it.
	/// </summary>
	public class PR_Comment : PR_Resource {
		public string text = string.Empty;
		public string user_name = string.Empty;

		public PR_Comment() : base() {
		}

		public PR_Comment(Hashtable data) {
			SetData(data);
		}

		public override void SetData(Hashtable data) {
			base.SetData(data);
			this.text = PR_Utility.ParseString(data, "text");
			this.user_name = PR_Utility.ParseString(PR_Utility.ParseHashtable(data, "user"), "name");
		}

		/// <summary>
		/// The comments of a post: an array of comment objects.
		/// </summary>
		public static void GetComments(string social_post_id, string order_by, int order, int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("social_post_id", social_post_id);
			data.Add ("order_by", order_by);
			data.Add ("order", order);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			Get ("/social_post/comments", data, callbackFunction);
		}
	}
}
