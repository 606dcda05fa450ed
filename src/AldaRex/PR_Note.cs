/*
 * Holds a note with its slug and images parsed from server JSON and can serialise itself to a
 * small JSON string. It requests a page of notes with a static call that forwards to
 * GetNotesInternal on a new instance.
 */
using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {

	public class PR_Note : PR_Resource {
		public string slug = string.Empty;
		public JObject images = new JObject();

		public PR_Note() : base() {
		}

		public PR_Note(JObject data) {
			SetData(data);
		}
			
		public override void SetData(JObject data) {

			base.SetData (data);

			this.slug = PR_Utility.ParseString(data, "slug");
			this.images = PR_Utility.ParseHashtable(data, "images");
		}

		/// <summary>
		/// Serialises slug, title and description; images is not included.
		/// </summary>
		public string toJson() {
			JObject json = new JObject {
				{ "slug", this.slug },
				{ "title", this.title },
				{ "description", this.description }
			};
			return json.ToString();
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Static
		//////////////////////////////////////////////////////////////////////////////////
		public static void GetNotes(string order_by, int order,int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			new PR_Note ().GetNotesInternal (order_by, order, page_index, count_per_page, callbackFunction);
		}

		/// <summary>
		/// Adds the app details and the ordering and paging fields, and passes the caller's
		/// callback directly to PR_Resource.Get.
		/// </summary>
		public void GetNotesInternal(string order_by, int order,int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("order_by", order_by);
			data.Add ("order", order);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			PR_Resource.Get ("/notes", data, callbackFunction);
		}
	}
}
