/*
 * Dialog that confirms a carrier-billed payment. Show records the telecom and displays the user's
 * stored number for it, along with a confirmation text carrying the price. onConfirm, registered
 * on the confirm button in Started, closes the dialog and, for Telenor only, starts direct
 * charging on the user's Telenor number.
 */
using UnityEngine;
using AldaRex;

public class Box_ConfirmPayment : HUDBox
{
	#region SINGLETON PATTERN
	private static Box_ConfirmPayment s_Instance = null;
	/// <summary>
	/// Returns the cached instance, searching the scene with FindObjectOfType on first use or after
	/// it is cleared on quit; it logs a message and returns null when none exists.
	/// </summary>
	public static Box_ConfirmPayment instance {  
		get {
			if(s_Instance == null)
			{
				s_Instance = (Box_ConfirmPayment) FindObjectOfType(typeof(Box_ConfirmPayment));

				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			
			return s_Instance;
		}
	}
	void OnApplicationQuit() 
	{
		s_Instance = null;
	}
	#endregion

	public FontSelector				txtConfirm;
	public FontSelector				txtPhoneNum;
	public UI_Button				btnConfirm;

	TelecomType                     telecomType;

	#region Override
	protected override void		Started ()
	{
		base.Started ();
		btnConfirm.AddEventListener (gameObject, "onConfirm", "onSelectionChanged");
	}
	/// <summary>
	/// A telecom other than the three handled values leaves the phone text empty. telecomType is
	/// stored for onConfirm.
	/// </summary>
	public void 				Show (TelecomType telecomType)
	{
		base.Show ();
		string strPhoneNum = string.Empty;
		this.telecomType = telecomType;
		if (telecomType == TelecomType.Ooredoo) {
			strPhoneNum = GlobalVariables.User.ph_ooredoo;
		} else if (telecomType == TelecomType.Telenor) {
			strPhoneNum = GlobalVariables.User.ph_telenor;
		} else if (telecomType == TelecomType.MPT) {
			strPhoneNum = GlobalVariables.User.ph_mpt;
		} 

		string txtConfirmMessage = string.Empty;
		// The price comes from iapItem's localised_price when an item is set, otherwise from
		// promotion.price_mm, so one of the two must be non-null.
		if (GlobalVariables.iapItem != null) {
			txtConfirmMessage = string.Format (Localisation.instance.GetText ("ID_TelenorPaymentConfirm"), GlobalVariables.iapItem.localised_price);
		} else {
			txtConfirmMessage = string.Format (Localisation.instance.GetText ("ID_TelenorPaymentConfirm"), GlobalVariables.promotion.price_mm);
		}
		txtConfirm.SetText (txtConfirmMessage);
		txtPhoneNum.SetText (strPhoneNum);
	}


	#endregion
	#region Confirm
	/// <summary>
	/// Hides the dialog before acting. Ooredoo and MPT do nothing further; Telenor starts direct
	/// charging for ph_telenor.
	/// </summary>
	void                                onConfirm ()
	{
		Hide ();
		switch (telecomType) {
		case TelecomType.Ooredoo:
			Hide ();
			break;
		case TelecomType.Telenor:
			PR_IAPManager.UseTelenorDirectCharging(GlobalVariables.User.ph_telenor);
			break;
		case TelecomType.MPT:
			Hide ();
			break;
		}
	}
	#endregion
}
