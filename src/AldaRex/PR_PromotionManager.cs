/*
 * A scene singleton that asks the server for the promotions list and hands the first entry to
 * PR_PackageManager to display. ShowPromotion sets its guard before sending the request, so later
 * calls on the same instance do nothing even when that request fails. callbackPromotions returns
 * without showing anything on a network error, a non-OK status or an empty list.
 */
using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// Shows a running promotion on the main menu: once a session, the newest active promotion.
	/// </summary>
	public class PR_PromotionManager : MonoBehaviour {
		private static PR_PromotionManager s_Instance = null;

		/// <summary>
		/// The instance is looked up lazily from the scene and cached; when none exists it logs and
		/// returns null.
		/// </summary>
		public static PR_PromotionManager instance {
			get {
				if (s_Instance == null) {
					s_Instance = FindObjectOfType(typeof(PR_PromotionManager)) as PR_PromotionManager;
					if (s_Instance == null)
						Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
				return s_Instance;
			}
		}

		/// <summary>
		/// Clearing the cache on quit keeps the static reference from outliving the scene objects.
		/// </summary>
		void OnApplicationQuit() {
			s_Instance = null;
		}

		private bool bChecked = false;

		public void ShowPromotion() {
			if (bChecked)
				return;
			bChecked = true;
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			PR_Resource.Get ("/promotions", data, callbackPromotions);
		}

		int callbackPromotions(WWW www) {
			if (!string.IsNullOrEmpty (www.error)) {
				if (!PR_Config.bReleaseVersion)
					Debug.Log (www.error);
				return 0;
			}
			int status = -1;
			JArray promotions = PR_Resource.LoadJDataArray (www.text, out status);
			if (status != PR_Resource.HTTP_OK || promotions == null || promotions.Count == 0)
				return 0;

			// Only index 0 is used, so the order of the server's list decides which promotion is
			// shown.
			PR_Promotion promotion = new PR_Promotion (promotions [0] as JObject);
			PR_PackageManager.instance.ShowPromotionPackage (promotion.my_id);
			return 0;
		}
	}
}
