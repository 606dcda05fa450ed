using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A game of the studio: its title and store package.
	/// </summary>
	public class PR_Game : BaseEnhancedScrollerData {
		public string package_name = string.Empty;

		public PR_Game() : base() {
		}

		public PR_Game(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			this.package_name = PR_Utility.ParseString(data, "package_name");
		}

		/// <summary>
		/// The only game known to be installed is the one running.
		/// </summary>
		public bool IsInstalled {
			get { return package_name == Application.identifier; }
		}

		public static void GetGames(string type, string order_by, int order, int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("type", type);
			data.Add ("order_by", order_by);
			data.Add ("order", order);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			PR_Resource.Get ("/games", data, callbackFunction);
		}
	}
}
