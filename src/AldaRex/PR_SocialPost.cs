using System;
using UnityEngine;
using System.Collections;

namespace AldaRex {
	/// <summary>
	/// A post on the game's social timeline.
	/// </summary>
	public class PR_SocialPost : PR_Resource {

		public PR_SocialPost() : base() {
		}

		public static void AddNewPost(string category, string text, string post_type, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("category", category);
			data.Add ("text", text);
			data.Add ("post_type", post_type);
			Post ("/social_post", data, callbackFunction);
		}
	}
}
