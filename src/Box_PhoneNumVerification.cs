/*
 * Verifies a phone number by SMS code before carrier billing. The user picks a carrier toggle and
 * enters a number; onSend checks the number's prefix, requests a code and locks the number input.
 * The input unlocks again on a failed request or through the code-not-received button. The code
 * can be typed, or pushed through PR_Events.onVerificationCodeReceived (subscribed only while
 * enabled), or through VerifyCode. On a 200 verify response the profile is stored and the number
 * is saved to GlobalVariables.telecom.number. If bAutoPay is set, payment then starts per carrier
 * using GlobalVariables.paymentAmount.
 */
using UnityEngine;
using System.Collections;
using AldaRex;
using UnityEngine.UI;

public class Box_PhoneNumVerification : HUDBox
{
	private static Box_PhoneNumVerification s_Instance = null; 
	
	public static Box_PhoneNumVerification instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_PhoneNumVerification)) as Box_PhoneNumVerification;
				if (s_Instance == null)
				{
					Debug.Log ("Could not locate an Box_PhoneNumVerification object. \n You have to have exactly one Box_PhoneNumVerification in the scene.");
				}
			}
			return s_Instance;
		}
	}
	
	private void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public UI_ToggleButton toggleTelenor;
	public UI_ToggleButton toggleOoredoo;
	public UI_ToggleButton toggleMPT;
	public UI_ToggleButton toggleMyTel;
	public UI_Button btnSend;
	public UI_Button btnCodeNoteReceive;
	public UI_Button btnVerify;
	public InputField inputPhoneNum;
	public InputField inputVerificationCode;

	/// <summary>
	/// Selected carrier. Show and the carrier toggles overwrite it; it drives both the prefix check
	/// and which billing call runs after verification.
	/// </summary>
	TelecomType telecomType = TelecomType.Ooredoo;
	/// <summary>
	/// Set through Show; when false, a successful verification only hides the box and starts no
	/// payment.
	/// </summary>
	bool bAutoPay = true;
	
	protected override void Started()
	{
		base.Started();
		
		// Handlers are bound by name, so these strings must match the method names below.
		toggleTelenor.AddEventListener(gameObject, "onTelenor");
		toggleOoredoo.AddEventListener(gameObject, "onOoredoo");
		toggleMPT.AddEventListener(gameObject, "onMPT");
		toggleMyTel.AddEventListener(gameObject, "onMyTel");
		btnSend.AddEventListener (gameObject, "onSend", "onSelectionChanged");
		btnCodeNoteReceive.AddEventListener (gameObject, "onCodeNoteReceive", "onSelectionChanged");
		btnVerify.AddEventListener (gameObject, "onVerify", "onSelectionChanged");
	}
	
	protected override void OnScriptEnable()
	{
		base.OnScriptEnable();
		// Subscribing only while enabled means a disabled box neither receives pushed codes nor
		// keeps its delegate on the static event.
		PR_Events.onVerificationCodeReceived += onVerificationCodeReceived;
	}
	
	protected override void OnScriptDisable()
	{
		base.OnScriptDisable();
		PR_Events.onVerificationCodeReceived -= onVerificationCodeReceived;
	}

	/// <summary>
	/// A pushed code goes through the same phone and length checks as the Verify button.
	/// </summary>
	void onVerificationCodeReceived(string code)
	{
		inputVerificationCode.text = code;
		onVerify();
	}

	public void Show(TelecomType telecomType, bool bAutoPay = true)
	{
		base.Show();
		this.bAutoPay = bAutoPay;
		this.telecomType = telecomType;
		// Checks the toggle that matches the requested carrier. The final else covers MPT and any
		// other value.
		if(telecomType == TelecomType.Telenor)
		{
			toggleTelenor.ToggleOnOff(true);
		}
		else if(telecomType == TelecomType.Ooredoo)
		{
			toggleOoredoo.ToggleOnOff(true);
		}
		else if(telecomType == TelecomType.MyTel)
		{
			toggleMyTel.ToggleOnOff(true);
		}
		else
		{
			toggleMPT.ToggleOnOff(true);
		}
		
		// Clears both fields and unlocks number entry, so each Show starts a fresh request.
		inputPhoneNum.text = string.Empty;
		inputVerificationCode.text =string.Empty;
		inputPhoneNum.interactable = true;
		btnSend.SetInteractable(true);
	}

	/// <summary>
	/// Lets the user edit the number and request another code after onSend locked them.
	/// </summary>
	void onCodeNoteReceive()
	{
		inputPhoneNum.interactable = true;
		btnSend.SetInteractable(true);
	}
	
	void onSend()
	{
		if(!IsPhoneValid(telecomType))
		{
			UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_ValidPhoneNeeded", MessageBoxType.OK, 0, true);
			return;
		}
		
		BusyIndicatorBox.instance.Show();
		// The input is locked right after the request is issued. Only the failure paths of the
		// callback or onCodeNoteReceive unlock it again.
		PR_User.RequestVerificationCode(inputPhoneNum.text, callbackVerifycationCodeRequest);

		inputPhoneNum.interactable = false;
		btnSend.SetInteractable(false);
	}
	
	void onVerify()
	{
		if(!IsPhoneValid(telecomType))
		{
			UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_ValidPhoneNeeded", MessageBoxType.OK, 0, true);
			return;
		}
		
		// Only a minimum of 5 characters is enforced, with no digit or upper-length check. For
		// example, "1234" is rejected and "12345" passes.
		if(string.IsNullOrEmpty(inputVerificationCode.text) || inputVerificationCode.text.Length < 5)
		{
			UI_MessageBox.instance.Show(gameObject, "Warning!", "Verification code should not  be less than 5 digits!", MessageBoxType.OK, 0, false);
			return;
		}
		
		BusyIndicatorBox.instance.Show();
		PR_User.VerifyPhoneNumber(inputPhoneNum.text, inputVerificationCode.text, callbackVerify);
	}
	
	/// <summary>
	/// Skips the phone-prefix and code-length checks that onVerify applies.
	/// </summary>
	public void VerifyCode(string code)
	{
		BusyIndicatorBox.instance.Show();
		inputVerificationCode.text = code;
		PR_User.VerifyPhoneNumber(inputPhoneNum.text, code, callbackVerify);
	}
	
	void onSkip()
	{
		// Charges only MPT and Ooredoo. Any other carrier does nothing here.
		if(telecomType == TelecomType.MPT)
			PR_IAPManager.UseMPTPhoneBill(GlobalVariables.telecom.number, GlobalVariables.paymentAmount);

		else if(telecomType == TelecomType.Ooredoo)
			PR_IAPManager.UseOoredooPhoneBill(GlobalVariables.telecom.number, GlobalVariables.paymentAmount);		
	}

	void onTelenor()
	{
		AssignPhoneNum(TelecomType.Telenor);
	}

	void onOoredoo()
	{
		AssignPhoneNum(TelecomType.Ooredoo);
	}

	void onMPT()
	{
		AssignPhoneNum(TelecomType.MPT);
	}

	void onMyTel()
	{
		AssignPhoneNum(TelecomType.MyTel);
	}

	/// <summary>
	/// Uses Contains, not StartsWith, so the prefix may appear anywhere in the text. For example,
	/// with Telenor, "0977123456" contains "097" and passes.
	/// </summary>
	bool IsPhoneValid(TelecomType telecomType)
	{
		string telPrefix = string.Empty;

		switch(telecomType)
		{
		case TelecomType.Telenor:
			telPrefix = "097";
			break;
		case TelecomType.Ooredoo:
			telPrefix = "099";
			break;
		case TelecomType.MPT:
			telPrefix = "09";
			break;
		case TelecomType.MyTel:
			telPrefix = "0969";
			break;
		}

		if(telecomType == TelecomType.MPT)
		{
			// MPT numbers are accepted when they contain any of 092, 093, 094 or 095.
			return inputPhoneNum.text.Contains("092") || inputPhoneNum.text.Contains("093") || inputPhoneNum.text.Contains("094") || inputPhoneNum.text.Contains("095"); 
		}
		
		return inputPhoneNum.text.Contains(telPrefix);
	}

	/// <summary>
	/// Switching carrier also clears the typed number, since a number checked against one prefix
	/// may not fit another.
	/// </summary>
	void AssignPhoneNum(TelecomType telecomType)
	{
		this.telecomType = telecomType;
		inputPhoneNum.text = "";
	}
	
	int callbackVerifycationCodeRequest(WWW www)
	{
		// The busy indicator shown by onSend is hidden before any branch runs.
		BusyIndicatorBox.instance.Hide();
		if(string.IsNullOrEmpty(www.error))
		{
			int status = -1;
			Hashtable hashTable = PR_Resource.LoadData(www.text, out status);

			if(status == 200)
			{
				UI_MessageBox.instance.Show(gameObject, "ID_CodeSent", "ID_ConfirmSMSCode", MessageBoxType.OK, -1, true);
			}
			else
			{
				// Any non-200 status shows the raw response and unlocks number entry so the user
				// can resend.
				UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
				inputPhoneNum.interactable = true;
				btnSend.SetInteractable(true);
			}
		}
		else
		{
			UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
			inputPhoneNum.interactable = true;
			btnSend.SetInteractable(true);
		}
		return 0;
	}

	int callbackVerify(WWW www)
	{
		// Hides the busy indicator shown by onVerify or VerifyCode before handling the result.
		BusyIndicatorBox.instance.Hide();
		if(string.IsNullOrEmpty(www.error))
		{
			int status = -1;
			Hashtable hashTable = PR_Resource.LoadData(www.text, out status);
			
			if(status == 200)
			{
				// The server response hashtable is serialised back to JSON and stored as the
				// profile.
				PR_Profile.User = hashTable.toJson ();
				GlobalVariables.User = PR_User.User;
				// The number must be saved before the next line clears the input it is read from.
				GlobalVariables.telecom.number = inputPhoneNum.text;
				inputPhoneNum.text = string.Empty;
				inputVerificationCode.text = string.Empty;
				Hide ();
				// Payment reads GlobalVariables.telecom.number and paymentAmount, set before this box
				// is shown; the number is now the one just verified. Telenor goes through a
				// confirmation box, while the other carriers are charged directly.
				if (bAutoPay) {
					if (telecomType == TelecomType.Telenor) {
						Box_ConfirmPayment.instance.Show (telecomType);
					} else if (telecomType == TelecomType.MPT) {
						PR_IAPManager.UseMPTPhoneBill(GlobalVariables.telecom.number, GlobalVariables.paymentAmount);
					} else if (telecomType == TelecomType.Ooredoo) {
						PR_IAPManager.UseOoredooPhoneBill (GlobalVariables.telecom.number, GlobalVariables.paymentAmount);
					} else if (telecomType == TelecomType.MyTel) {
						PR_IAPManager.UseMyTelPhoneBill (GlobalVariables.telecom.number, GlobalVariables.paymentAmount);
					}
				}
			}
			else
			{
				UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		}
		else
		{
			UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		return 0;
	}

	void onMessageBoxOKClicked(int returnedCode)
	{
		// Return code 9 starts charging. Telenor is charged through Telenor direct charging with the
		// user's stored Telenor number.
		if(returnedCode == 9)
		{
			// The busy indicator is shown here and is not hidden within this method.
			BusyIndicatorBox.instance.Show();
			
			if(telecomType == TelecomType.MPT)
				PR_IAPManager.UseMPTPhoneBill(GlobalVariables.telecom.number, GlobalVariables.paymentAmount);
			else if(telecomType == TelecomType.Ooredoo)
				PR_IAPManager.UseOoredooPhoneBill (GlobalVariables.telecom.number, GlobalVariables.paymentAmount);
			else if(telecomType == TelecomType.MyTel)
				PR_IAPManager.UseMyTelPhoneBill (GlobalVariables.telecom.number, GlobalVariables.paymentAmount);
			else
				PR_IAPManager.UseTelenorDirectCharging(GlobalVariables.User.ph_telenor);
		}
	}
}
