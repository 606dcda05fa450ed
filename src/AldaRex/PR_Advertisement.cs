using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// Another game of the studio, advertised in "more games": its title, store package and link.
	/// </summary>
	public class PR_Advertisement : BaseEnhancedScrollerData {
		public string package_name = string.Empty;
		public string store_url = string.Empty;
		public JObject images = new JObject();

		public PR_Advertisement() : base() {
		}

		public PR_Advertisement(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			this.package_name = PR_Utility.ParseString(data, "package_name");
			this.store_url = PR_Utility.ParseString(data, "store_url");
			this.images = PR_Utility.ParseHashtable(data, "images");
		}

		/// <summary>
		/// The only game known to be installed is the one running.
		/// </summary>
		public bool IsInstalled {
			get { return package_name == Application.identifier; }
		}

		public static void LoadAdvertisements(Func<WWW,int> callBack = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			PR_Resource.Get ("/advertisements", data, callBack);
		}
	}
}
