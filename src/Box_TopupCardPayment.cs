/*
 * Pays with a carrier top-up card. A toggle picks the carrier, and the code must be exactly 18
 * characters before the carrier name and trimmed code go to PR_Payment. A locally invalid code
 * adds 1 to the stored invalid count. A server rejection with a status other than 200 or 201
 * reports the player and adds 2. At 5 or more the player is banned and shown a message whose OK
 * (code 5) quits the application. Success resets the count and records the purchase through
 * PR_IAPManager.
 */
using UnityEngine;
using AldaRex;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class Box_TopupCardPayment : HUDBox
{
	private static Box_TopupCardPayment s_Instance = null; 
	
	public static Box_TopupCardPayment instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_TopupCardPayment)) as Box_TopupCardPayment;
				if (s_Instance == null)
				{
					Debug.Log ("Could not locate an Box_TopupCardPayment object. \n You have to have exactly one Box_TopupCardPayment in the scene.");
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
	public UI_Button btnSend;
	public InputField inputTopupCode;
	int requiredDigits;
	
	/// <summary>
	/// Kept between shows; Show only reflects it on the toggles.
	/// </summary>
	TelecomType telecomType = TelecomType.Telenor;
	bool bAutoPay = true;

	protected override void Started()
	{
		base.Started();
		
		toggleTelenor.AddEventListener(gameObject, "onTelenor");
		toggleOoredoo.AddEventListener(gameObject, "onOoredoo");
		toggleMPT.AddEventListener(gameObject, "onMPT");
		btnSend.AddEventListener (gameObject, "onSend", "onSelectionChanged");
	}

	public override void Show()
	{
		base.Show();
		
		if(telecomType == TelecomType.Telenor)
		{
			toggleTelenor.ToggleOnOff(true);
		}
		else if(telecomType == TelecomType.Ooredoo)
		{
			toggleOoredoo.ToggleOnOff(true);
		}
		else
		{
			toggleMPT.ToggleOnOff(true);
		}
		
		inputTopupCode.text = string.Empty;
	}
	
	void onSend()
	{
		if(!IsCodeValid())
		{
			UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_InvalidTopupCodeBannedMessage", MessageBoxType.OK, -1, true);
			CheckInvalidTopup(1);
			return;
		}
		
		BusyIndicatorBox.instance.Show();
		PR_Payment.MakePaymentFromTopupCard(telecomType.ToString(), inputTopupCode.text.Trim(), callbackPayment);
	}

	void onTelenor()
	{
		telecomType = TelecomType.Telenor;
	}

	void onOoredoo()
	{
		telecomType = TelecomType.Ooredoo;
	}

	void onMPT()
	{
		telecomType = TelecomType.MPT;
	}

	/// <summary>
	/// The count persists in PR_Profile across sessions. For example, 3 stored plus a local failure
	/// (+1) gives 4 with no ban; a later server rejection (+2) gives 6, which bans.
	/// </summary>
	void CheckInvalidTopup(int invalidCount)
	{
		PR_Profile.InvalidTopupUsedCount += invalidCount;
		
		if(PR_Profile.InvalidTopupUsedCount >= 5)
		{
			UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_TopupCardBannedMessage", MessageBoxType.OK, 5, true);

			// In Myanmar, the ban reason uses the MyanmarOriginal text; other languages use the
			// current one.
			if(Localisation.instance.Language == ELanguage.Myanmar)
				PR_Player.BanPlayer(Localisation.instance.GetText("ID_BannedForCheatingTopupCard", ELanguage.MyanmarOriginal), null);
			else
				PR_Player.BanPlayer(Localisation.instance.GetText("ID_BannedForCheatingTopupCard"), null);
		}
	}
	
	bool IsCodeValid()
	{		

		// Every carrier currently needs exactly 18 characters, so both 17 and 19 are rejected.
		if(telecomType == TelecomType.Telenor)
		{
			requiredDigits = 18;
		}
		else if(telecomType == TelecomType.Ooredoo)
		{
			requiredDigits = 18;
		}
		else
		{
			requiredDigits = 18;
		}

		if(inputTopupCode.text.Length < requiredDigits || inputTopupCode.text.Length > requiredDigits)
		{
			return false;
		}
		
		return true;
	}

	int callbackPayment(WWW www)
	{
		BusyIndicatorBox.instance.Hide();
		if(string.IsNullOrEmpty(www.error))
		{
			int status = -1;
			JObject jObject = PR_Resource.LoadJData(www.text, out status);
			
			if(status == 200)
			{
				// A successful payment clears the invalid count.
				PR_Profile.InvalidTopupUsedCount = 0;
				PR_IAPManager.instance.MakeIAPPaymentSucceed("telenor", "topup_card", -1);
				Hide();
			}
			else if(status == 201)
			{
				int amount = jObject.ParseInt("amount");
				UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_TopupAmountMismatch", MessageBoxType.OK, -1, true);
				Hide();
			}
			else
			{
				// Server-side rejections weigh double in the invalid count.
				PR_Player.ReportPlayer(GlobalVariables.Player.my_id, "Using Invalid Topup Code", null);
				CheckInvalidTopup(2);
			}
		}
		else
		{
			// Transport errors only show the error and do not touch the invalid count.
			UI_MessageBox.instance.Show(gameObject, "Error", www.error, MessageBoxType.OK, -1, false);
		}
		return 0;
	}

	void onMessageBoxOKClicked(int returnedCode)
	{
		// Code 5 matches the ban message box opened in CheckInvalidTopup.
		if(returnedCode == 5)
		{
			Application.Quit ();
		}
	}
}
