/*
 * Offers the ways to pay for GlobalVariables.iapItem and routes each button. Store billing buys
 * the item at once through PR_IAPManager. Easypoint and top-up card close this box and open their
 * own. The four carrier buttons store that carrier's saved number and the item's price in
 * GlobalVariables, then open phone-number verification. The box is found on first use, like the
 * other HUD singletons, and instance is null, with a log, when the scene has none.
 */
using UnityEngine;
using AldaRex;

/// <summary>
/// The choice of how to pay for the store item being bought (GlobalVariables.iapItem): store billing, Easypoint,
/// a top-up card or a carrier's phone bill (the number verified for that carrier, charged the item's price);
/// the payment boxes go back to it.
/// </summary>
public class Box_PaymentProviders : HUDBox
{
	static Box_PaymentProviders s_Instance = null;

	public static Box_PaymentProviders instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_PaymentProviders)) as Box_PaymentProviders;
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_PaymentProviders object. \n You have to have exactly one Box_PaymentProviders in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public UI_Button btnStore;
	public UI_Button btnEasypoint;
	public UI_Button btnTopupCard;
	public UI_Button btnMPT;
	public UI_Button btnOoredoo;
	public UI_Button btnTelenor;
	public UI_Button btnMyTel;

	protected override void Started()
	{
		base.Started();
		// Each button gets this object and, as a string, the name of its handler below, so a
		// renamed handler must be renamed here too.
		btnStore.AddEventListener(gameObject, "onStore", "onSelectionChanged");
		btnEasypoint.AddEventListener(gameObject, "onEasypoint", "onSelectionChanged");
		btnTopupCard.AddEventListener(gameObject, "onTopupCard", "onSelectionChanged");
		btnMPT.AddEventListener(gameObject, "onMPT", "onSelectionChanged");
		btnOoredoo.AddEventListener(gameObject, "onOoredoo", "onSelectionChanged");
		btnTelenor.AddEventListener(gameObject, "onTelenor", "onSelectionChanged");
		btnMyTel.AddEventListener(gameObject, "onMyTel", "onSelectionChanged");
	}

	void onStore()
	{
		// Unlike the other choices, this one leaves the box open.
		PR_IAPManager.instance.PurchaseIAP(GlobalVariables.iapItem);
	}

	void onEasypoint()
	{
		Hide();
		Box_Easypoint.instance.Show();
	}

	void onTopupCard()
	{
		Hide();
		Box_TopupCardPayment.instance.Show();
	}

	void onMPT()
	{
		PayByPhoneBill(TelecomType.MPT, GlobalVariables.User.ph_mpt);
	}

	void onOoredoo()
	{
		PayByPhoneBill(TelecomType.Ooredoo, GlobalVariables.User.ph_ooredoo);
	}

	void onTelenor()
	{
		PayByPhoneBill(TelecomType.Telenor, GlobalVariables.User.ph_telenor);
	}

	void onMyTel()
	{
		PayByPhoneBill(TelecomType.MyTel, GlobalVariables.User.ph_mytel);
	}

	void PayByPhoneBill(TelecomType telecomType, string number)
	{
		Hide();
		GlobalVariables.telecom.number = number;
		// The int cast drops the fraction, so 1500.75 becomes 1500; both globals are set before
		// the verification box opens.
		GlobalVariables.paymentAmount = (int)GlobalVariables.iapItem.localised_price;
		Box_PhoneNumVerification.instance.Show(telecomType, true);
	}
}
