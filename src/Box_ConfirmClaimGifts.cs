/*
 * Confirmation dialog for claiming a gift. Show stores the gift and fills the icon, title, name
 * and price. The confirm button runs onConfirm. A gift that is not one of the three ph_bill_ types
 * is exchanged directly with ExchangeWithBillPoints. A bill type is mapped to a telecom and sent
 * as a manual request when the user's number for it is verified; otherwise the verification box
 * opens. The two callbacks hide the busy indicator and show the outcome. callbackRequestManualGift
 * reads strPhoneNum, which only onConfirm sets.
 */
using UnityEngine;
using System.Collections;

using AldaRex;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

public class Box_ConfirmClaimGifts : HUDBox 
{

	#region SINGLETON PATTERN
	private static Box_ConfirmClaimGifts s_Instance = null;
	/// <summary>
	/// Returns the cached instance, searching the scene with FindObjectOfType on first use or after
	/// OnApplicationQuit clears it; if no object is found it logs a message and returns null.
	/// </summary>
	public static Box_ConfirmClaimGifts instance {  
		get {
			if(s_Instance == null)
			{
				s_Instance = (Box_ConfirmClaimGifts) FindObjectOfType(typeof(Box_ConfirmClaimGifts));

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

	#region Input Fields
	public FontSelector 					txtTitle;
	public FontSelector 					txtName;
	public FontSelector 					txtPrice;
	#endregion

	#region Buttons
	public 	UI_Button						btnConfirm;
	#endregion
	PR_Gift gift;
	public Image imgIcon;
	string strPhoneNum;

	#region Override
	protected override void 				Started ()
	{
		base.Started ();
		// Registers onConfirm by name on this GameObject, after base.Started has run.
		btnConfirm.AddEventListener (gameObject, "onConfirm", "onSelectionChanged");
	}
	/// <summary>
	/// phoneNum is used only in the title text; the request later uses the number stored on the
	/// user profile. The price appends Ks to the amount, so 250 shows as 250Ks.
	/// </summary>
	public void 							Show (PR_Gift gift, string phoneNum)
	{
		base.Show ();
		this.gift = gift;
		// icon_type must be a valid index into Icons.
		imgIcon.sprite = IconManager.instance.Icons [gift.icon_type];

		string title = string.Format (Localisation.instance.GetText ("ID_ConfrmGiftForYourPhone"), phoneNum);
		txtTitle.SetText (title); 
		txtName.SetText (gift.name.ToString ());
		txtPrice.SetText (gift.amount.ToString () + "Ks");
	}

	#endregion

	#region Confirm Button
	void 							onConfirm ()
	{
		// Stays visible until one of the response callbacks hides it, or the branch that sends nothing.
		BusyIndicatorBox.instance.Show ();
		string typeTelecom = string.Empty;
		// Non-bill types go straight to the exchange request. The three bill types fall through to
		// the verified-number path, so typeTelecom is always set there.
		if (gift.type != "ph_bill_ooredoo" &&
		    gift.type != "ph_bill_telenor" &&
		    gift.type != "ph_bill_mpt") 
		{
			PR_Gift.ExchangeWithBillPoints (
				gift.type, gift.amount, gift.required_credits,
				callBack: callbackRequestGift);
		} 
		else 
		{
			if (gift.type == "ph_bill_ooredoo") {
				typeTelecom = "ooredoo";
			} else if (gift.type == "ph_bill_telenor") {
				typeTelecom = "telenor";
			} else if (gift.type == "ph_bill_mpt") {
				typeTelecom = "mpt";
			}

			// strPhoneNum is set only when the telecom's verified flag is true; for example,
			// ph_bill_telenor with ph_telenor_verified set takes ph_telenor.
			bool isVerified = false;
			switch (typeTelecom) {
			case "mpt":
				if (GlobalVariables.User.ph_mpt_verified) {
					strPhoneNum = GlobalVariables.User.ph_mpt;
					isVerified = true;
				} 
				break;
			case "ooredoo":
				if (GlobalVariables.User.ph_ooredoo_verified) {
					strPhoneNum = GlobalVariables.User.ph_ooredoo;
					isVerified = true;
				} 
				break;
			case "telenor":
				if (GlobalVariables.User.ph_telenor_verified) {
					strPhoneNum = GlobalVariables.User.ph_telenor;
					isVerified = true;
				} 
				break;
			}

			//Check If phone is verified correct
			if (isVerified) 
			{
				// The same manual request as for bills, but with isBill false.
				PR_Gift.RequestManualGift (
					telecome: gift.type, 
					credit: gift.amount, 
					phone_num:strPhoneNum,
					required_credit: gift.required_credits, 
					isBill: false, 
					callBack: callbackRequestManualGift);
			} 
			//Phone NUmber is not verified
			else 
			{
				// Nothing is sent on this path, so the busy indicator is hidden here before the
				// verification box for that telecom opens.
				BusyIndicatorBox.instance.Hide ();
				switch (typeTelecom) {
				case "mpt":
					Box_PhoneNumVerification.instance.Show (TelecomType.MPT, false);
					break;
				case "ooredoo":
					Box_PhoneNumVerification.instance.Show (TelecomType.Ooredoo, false);
					break;
				case "telenor":
					Box_PhoneNumVerification.instance.Show (TelecomType.Telenor, false);
					break;
				}
			}
		}
	}

	//Response from ExchangeWithBillPoints
	int 							callbackRequestGift (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();

		if (string.IsNullOrEmpty (www.error)) 
		{
			// JObject.Parse throws if the text is not a JSON object, before the key checks run.
			JObject jData = JObject.Parse (www.text);
			int responseCode = -1;
			// The gift, player and code keys must all exist, and code must equal HTTP_OK. The
			// returned gift is then shown in Box_GiftDetails and this dialog closes.
			if (jData ["gift"] != null && jData ["player"] != null && jData ["code"] != null) 
			{
				responseCode = PR_Utility.ParseInt (jData, "code");
				if (responseCode == PR_Resource.HTTP_OK) 
				{
					JObject jObj = PR_Utility.ParseHashtable (jData, "gift");

					PR_Gift newGift = new PR_Gift (jObj);

					Box_GiftDetails.instance.Show (newGift);
					Hide ();
				}
				else 
				{
					// Shows the raw response text under a literal, unlocalised title.
					UI_MessageBox.instance.Show (
						gameObject, 
						"Error", 
						www.text, 
						MessageBoxType.OK, 
						-1, 
						false);
				}
			}
			else {
				UI_MessageBox.instance.Show (
					gameObject, 
					"Error", 
					www.text, 
					MessageBoxType.OK, 
					-1, 
					false);
			}
		} 
		else {
			// Network errors use localisation keys with the flag set to true.
			UI_MessageBox.instance.Show (gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		return 0;
	}

	//Response callback from RequestManualGift
	int                                 callbackRequestManualGift(WWW www)
	{
		BusyIndicatorBox.instance.Hide ();

		if (string.IsNullOrEmpty (www.error)) 
		{
			// Decoded with MiniJSONL into a Hashtable, so the top-level JSON has to be an object
			// for the cast.
			System.Collections.Hashtable jData = (System.Collections.Hashtable) MiniJSONL.jsonDecode (www.text);

			int responseCode = -1;
			// With all keys present but a code other than HTTP_OK, no message appears and the
			// dialog stays open.
			if (jData.ContainsKey ("gift") && 
			    jData.ContainsKey ("player") && 
			    jData.ContainsKey ("code")) 
			{
				responseCode = PR_Utility.ParseInt (jData, "code");
				if (responseCode == PR_Resource.HTTP_OK) 
				{
					string title = Localisation.instance.GetText ("ID_Warning");
					// Inserts the number chosen in onConfirm into the completion text.
					string message = string.Format (Localisation.instance.GetText ("ID_BillRequestCompleted"), strPhoneNum);
					UI_MessageBox.instance.Show (gameObject, title, message,
						MessageBoxType.OK, -1, false);
					Hide (); 
				}
			}
			else {
				UI_MessageBox.instance.Show (
					gameObject, 
					"Error", 
					www.text, 
					MessageBoxType.OK, 
					-1, 
					false);
			}
		} 
		else {
			UI_MessageBox.instance.Show (gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		return 0;
	}
	#endregion
}
