using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// In-app purchases: the store and the CODA (carrier) payments. Purchases go through the phone's
	/// payment side and are granted only when that reports them paid.
	/// </summary>
	public class PR_IAPManager : MonoBehaviour {
		private static PR_IAPManager s_Instance = null;

		public static PR_IAPManager instance {
			get {
				if (s_Instance == null) {
					s_Instance = FindObjectOfType(typeof(PR_IAPManager)) as PR_IAPManager;
					if (s_Instance == null)
						Debug.Log("Could not locate an PR_IAPManager object. \n You have to have exactly one PR_IAPManager in the scene.");
				}
				return s_Instance;
			}
		}

		void OnApplicationQuit() {
			s_Instance = null;
		}

		/// <summary>
		/// Item sku -> price in the CODA currency, for paying through CODA instead of the store.
		/// </summary>
		public static Dictionary<string, double> codaTable = new Dictionary<string, double>();

		/// <summary>
		/// The CODA payment key the application check hands out (MyMainMenu.callbackAppInfo).
		/// </summary>
		public string codaAPIKey = string.Empty;

		/// <summary>
		/// Called when the store opens outside Myanmar (Box_Shop.Show): the store's products are the
		/// configuration's lists; buying them goes through the phone's payment side.
		/// </summary>
		public void InitialiseIAP() {
			Debug.Log("IAP: store opened");
		}

		/// <summary>
		/// Fills the CODA price table from the data file CODATable (a JSON object sku -> price) that ships
		/// with the game; without it the table stays empty and no item is sold through CODA.
		/// </summary>
		public static void AssignCODATable() {
			codaTable.Clear();
			TextAsset asset = Resources.Load<TextAsset>("CODATable");
			if (asset == null || string.IsNullOrEmpty(asset.text))
				return;
			JObject table = JObject.Parse(asset.text);
			foreach (JProperty item in table.Properties()) {
				codaTable[item.Name] = (double)item.Value;
			}
		}
	}
}
