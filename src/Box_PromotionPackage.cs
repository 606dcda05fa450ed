/*
 * Displays one promotion and starts its in-app purchase. Show stores the promotion and fills in
 * the title, end date and price. It also loads a banner, choosing both price and banner by whether
 * the network country code is "mm". onBuy first checks the connection. The callback records an
 * attempted sale and stores the promotion in GlobalVariables. It starts the purchase only when the
 * IAP manager's recorded failure reason equals AppNotKnown; otherwise it shows that reason as a
 * warning.
 */
using UnityEngine;
using AldaRex;

public class Box_PromotionPackage : HUDBox
{
	public UI_Image imgIcon;
	public Sprite defaultAvater;
	public UI_Button btnBuy;
	public FontSelector txtTitle;
	public FontSelector txtStatus;
	public UnityEngine.UI.Text txtPrice;
	private PR_Promotion promotion;

	private static Box_PromotionPackage s_Instance = null;
	public static Box_PromotionPackage instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (Box_PromotionPackage)) as Box_PromotionPackage;
				if (s_Instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}
			return s_Instance;
		}
	}
	
	void OnApplicationQuit() 
	{
		s_Instance = null;
	}

	protected override void Started()
	{
		base.Started();
		btnBuy.AddEventListener(gameObject, "onBuy", "onSelectionChanged");
	}

	public void Show(PR_Promotion promotion)
	{
		base.Show();
		// Kept for onBuy's callback, which runs later and needs the same promotion.
		this.promotion = promotion;
		txtTitle.SetText(promotion.title, false, ELanguage.None, false);
		txtStatus.SetText("Until : " + promotion.end_date, false, ELanguage.None, false);

		if (PR_NativeWrapper.NetworkCountryISO == "mm")
		{
			txtPrice.text = promotion.price_mm + " Ks";
		}
		else
		{
			txtPrice.text = promotion.price_en + " USD";
		}

		// The default avatar is shown until the banner image loads, or stays if it never does.
		imgIcon.AssignDefault(defaultAvater);

		if (PR_NativeWrapper.NetworkCountryISO == "mm")
		{
			imgIcon.LoadImage(PR_Utility.ParseString(promotion.images_mm, "banner_mm_url", false), false, null);
		}
		else
		{
			imgIcon.LoadImage(PR_Utility.ParseString(promotion.images, "banner_url", false), false, null);
		}
	}

	private void onBuy()
	{
		BusyIndicatorBox.instance.Show();
		PR_Resource.CheckInternetConnection(callbackInternetConnection);
	}

	protected virtual int callbackInternetConnection(WWW www)
	{
		BusyIndicatorBox.instance.Hide();
		// Any error counts as no connection, and no purchase is attempted.
		if (www.error != null)
		{
			UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_NoInternetConnection", MessageBoxType.OK, 1, true);
			return 0;
		}

		// Clearing iapItem leaves promotion as the only purchase target held in GlobalVariables.
		GlobalVariables.iapItem = null;
		GlobalVariables.promotion = promotion;
		PR_Sale.AddAttemptedSaleRecord(promotion.toJSON(), PR_Config.instance.appSKU, promotion.title);

		if (PR_IAPManager.initializationFailureReason != UnityEngine.Purchasing.InitializationFailureReason.AppNotKnown)
		{
			UI_MessageBox.instance.Show(gameObject, "Warning!", PR_IAPManager.initializationFailureReason.ToString(), MessageBoxType.OK, -1);
		}
		else
		{
			PR_IAPManager.instance.PurchaseIAP(promotion, (int)PR_ItemType.Promotion);
		}

		return 0;
	}
}
