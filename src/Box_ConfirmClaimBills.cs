/*
 * Confirmation dialog for claiming a phone-bill reward. Show stores the gift and fills the icon,
 * title, name and price. The confirm button runs onConfirm, which can call ExchangeWithBillPoints
 * or, for a recognised bill type, look up the user's verified number for that telecom and then
 * either send a manual bill request or open phone-number verification. Each request's response
 * goes to its own callback, which hides the busy indicator and shows a result or error message.
 * The manual-request callback reads strPhoneNum, so onConfirm must set it before that request is
 * sent.
 */
using UnityEngine;
using System.Collections;

using AldaRex;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

public class Box_ConfirmClaimBills : HUDBox 
{

	#region SINGLETON PATTERN
	private static Box_ConfirmClaimBills s_Instance = null;
	/// <summary>
	/// Returns the cached instance, searching the scene with FindObjectOfType on first use or after
	/// OnApplicationQuit clears it; if no object is found it logs a message and returns null.
	/// </summary>
	public static Box_ConfirmClaimBills instance {  
		get {
			if(s_Instance == null)
			{
				s_Instance = (Box_ConfirmClaimBills) FindObjectOfType(typeof(Box_ConfirmClaimBills));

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

	#region 
	PR_Gift gift;
	public Image imgIcon;

	string strPhoneNum = string.Empty;
	#endregion

	#region Override
	/// <summary>
	/// base.Started runs first, then the confirm button is registered to call onConfirm by name on
	/// this GameObject.
	/// </summary>
	protected override void 				Started ()
	{
		base.Started ();
		btnConfirm.AddEventListener (gameObject, "onConfirm", "onSelectionChanged");
	}
	/// <summary>
	/// The phoneNum argument only fills the title's placeholder; the number sent with a request
	/// comes from the user profile in onConfirm. The price is the amount plus a Ks suffix, so an
	/// amount of 500 shows 500Ks.
	/// </summary>
	public void 							Show (PR_Gift gift, string phoneNum)
	{
		base.Show ();
		this.gift = gift;
		// icon_type is used directly as an index into IconManager's Icons array, so it has to be
		// in range.
		imgIcon.sprite = IconManager.instance.Icons [gift.icon_type];

		string title = string.Format (Localisation.instance.GetText ("ID_ConfrmGiftForYourPhone"), phoneNum);
		txtTitle.SetText (title); 
		txtName.SetText (gift.name.ToString ());
		txtName.SetText (gift.name.ToString ());
		txtPrice.SetText (gift.amount.ToString () + "Ks");
	}

	#endregion

	#region Confirm Button
	void 							onConfirm ()
	{
		// Shown before branching. The response callbacks hide it, or the branch that sends nothing.
		BusyIndicatorBox.instance.Show ();
		string typeTelecom = string.Empty;
		if (gift.type != "ph_bill_ooredoo" &&
		    gift.type == "ph_bill_telenor" &&
		    gift.type == "ph_bill_mpt") 
		{
			PR_Gift.ExchangeWithBillPoints (
				gift.type, gift.amount, gift.required_credits,
				callBack: callbackRequestGift);
		} 
		else 
		{
			// Maps the gift type to the lowercase key used by both switches below; any other type
			// leaves typeTelecom empty.
			if (gift.type == "ph_bill_ooredoo") {
				typeTelecom = "ooredoo";
			} else if (gift.type == "ph_bill_telenor") {
				typeTelecom = "telenor";
			} else if (gift.type == "ph_bill_mpt") {
				typeTelecom = "mpt";
			}

			// isVerified becomes true only when the matching verified flag on GlobalVariables.User
			// is set, and strPhoneNum then takes that telecom's stored number; for example,
			// ph_bill_mpt with ph_mpt_verified set uses ph_mpt.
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
				// isBill is true here; the callback reports completion using the strPhoneNum
				// chosen above.
				PR_Gift.RequestManualGift (
					telecome: gift.type, 
					credit: gift.amount, 
					phone_num:strPhoneNum,
					required_credit: gift.required_credits, 
					isBill: true, 
					callBack: callbackRequestManualGift);
			} 
			//Phone NUmber is not verified
			else 
			{
				// No request is sent on this path, so the busy indicator shown at the top has to
				// be hidden here. An empty typeTelecom matches no case, so neither a verification
				// box nor a message appears.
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
			// JObject.Parse throws on text that is not a JSON object, before any of the checks
			// below run.
			JObject jData = JObject.Parse (www.text);
			int responseCode = -1;
			// Success needs all three keys and a code equal to HTTP_OK. The new gift is then built
			// from the response's gift object and shown in the details box, and this dialog hides.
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
					// The raw response text becomes the message, with a literal title that is not
					// looked up (last argument false).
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
			// A network failure uses localisation keys instead, with the localisation flag set to
			// true.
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
			// This response is decoded with MiniJSONL into a Hashtable rather than a JObject; the
			// cast expects the top level to be a JSON object.
			System.Collections.Hashtable jData = (System.Collections.Hashtable) MiniJSONL.jsonDecode (www.text);

			int responseCode = -1;
			// If all three keys exist but code is not HTTP_OK, no message is shown and the dialog
			// stays open.
			if (jData.ContainsKey ("gift") && 
			    jData.ContainsKey ("player") && 
			    jData.ContainsKey ("code")) 
			{
				responseCode = PR_Utility.ParseInt (jData, "code");
				if (responseCode == PR_Resource.HTTP_OK) 
				{
					string title = Localisation.instance.GetText ("ID_Warning");
					// strPhoneNum is the verified number chosen in onConfirm, inserted into the
					// completed-request text.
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
