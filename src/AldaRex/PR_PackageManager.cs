using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// Opens the package of a promotion: loads the promotion by id and shows it in
	/// Box_PromotionPackage, where it can be bought.
	/// </summary>
	public class PR_PackageManager : MonoBehaviour {
		private static PR_PackageManager s_Instance = null;

		public static PR_PackageManager instance {
			get {
				if (s_Instance == null) {
					s_Instance = FindObjectOfType(typeof(PR_PackageManager)) as PR_PackageManager;
					if (s_Instance == null)
						Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
				return s_Instance;
			}
		}

		void OnApplicationQuit() {
			s_Instance = null;
		}

		public void ShowPromotionPackage(string promotion_id) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("promotion_id", promotion_id);
			PR_Resource.Get ("/promotion", data, callbackPromotion);
		}

		int callbackPromotion(WWW www) {
			if (!string.IsNullOrEmpty (www.error)) {
				if (!PR_Config.bReleaseVersion)
					Debug.Log (www.error);
				return 0;
			}
			int status = -1;
			JObject data = PR_Resource.LoadJData (www.text, out status);
			if (status == PR_Resource.HTTP_OK) {
				// The package box is told by message, as the UI framework's buttons tell their listeners.
				GameObject box = GameObject.Find ("Box_PromotionPackage");
				if (box != null)
					box.SendMessage ("Show", new PR_Promotion (data));
				else
					Debug.Log ("No promotion package box to show " + PR_Utility.ParseString (data, "_id"));
			} else {
				Debug.Log (www.text);
			}
			return 0;
		}
	}
}
