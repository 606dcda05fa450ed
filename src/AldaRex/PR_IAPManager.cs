using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using NativePlugin;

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
		/// Why the store could not be set up; AppNotKnown (the store does not know the application yet) still
		/// lets a purchase be tried.
		/// </summary>
		public static UnityEngine.Purchasing.InitializationFailureReason initializationFailureReason = UnityEngine.Purchasing.InitializationFailureReason.AppNotKnown;

		/// <summary>
		/// Buys a promotion (item type PR_ItemType) through the store at its price; only a paid answer counts.
		/// </summary>
		public void PurchaseIAP(PR_Promotion promotion, int item_type) {
			Purchase(promotion.my_id, promotion.price_en, ((PR_ItemType)item_type).ToString());
		}

		/// <summary>
		/// Buys a store item (GlobalVariables.iapItem, chosen on the store) through the store at its price.
		/// </summary>
		public void PurchaseIAP(IAPItem item) {
			Purchase(item.sku, item.localised_price, item.iap_type);
		}

		void Purchase(string productId, double price, string method) {
			BusyIndicatorBox.instance.Show();
			NativeBridge.RequestPayment("store", productId, string.Empty, price, (paid, message) => {
				if (paid) {
					MakeIAPPaymentSucceed("store", method, -1);
				} else {
					BusyIndicatorBox.instance.Hide();
					UI_MessageBox.instance.Show(null, "ID_Warning", message, MessageBoxType.OK, -1, false);
				}
			});
		}

		/// <summary>
		/// Carrier billing: the payment is charged to the phone bill of the number (Telenor charges its
		/// item's price directly). The phone's payment side answers; only a paid answer counts.
		/// </summary>
		public static void UseMPTPhoneBill(string number, int amount) {
			ChargePhoneBill("mpt", number, amount);
		}

		public static void UseOoredooPhoneBill(string number, int amount) {
			ChargePhoneBill("ooredoo", number, amount);
		}

		public static void UseMyTelPhoneBill(string number, int amount) {
			ChargePhoneBill("mytel", number, amount);
		}

		public static void UseTelenorDirectCharging(string number) {
			ChargePhoneBill("telenor", number, GlobalVariables.iapItem != null ? GlobalVariables.iapItem.localised_price : GlobalVariables.promotion.price_mm);
		}

		/// <summary>
		/// The sku of the store item being bought, or the id of the promotion.
		/// </summary>
		static string PaymentProductID() {
			if (GlobalVariables.iapItem != null)
				return GlobalVariables.iapItem.sku;
			return GlobalVariables.promotion != null ? GlobalVariables.promotion.my_id : string.Empty;
		}

		static void ChargePhoneBill(string method, string number, double amount) {
			Debug.Log("IAP: charging " + amount + " to " + method + " number " + number);
			NativeBridge.RequestPayment(method, PaymentProductID(), number, amount, (paid, message) => {
				if (paid) {
					instance.MakeIAPPaymentSucceed(method, "phone_bill", (int)amount);
				} else {
					BusyIndicatorBox.instance.Hide();
					UI_MessageBox.instance.Show(null, "ID_Warning", message, MessageBoxType.OK, -1, false);
				}
			});
		}

		/// <summary>
		/// A payment was made (provider, method, amount; -1 when the item's own price): the payment's
		/// service has credited the player on the server, so the player is read again.
		/// </summary>
		public void MakeIAPPaymentSucceed(string provider, string method, int amount) {
			Debug.Log("IAP: paid through " + provider + " (" + method + ", " + amount + ")");
			BusyIndicatorBox.instance.Hide();
			PR_Player.RefreshPlayerData(null);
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
