/*
 * Asks for a phone number for one chosen mobile operator and shows only that operator's branding
 * object. On verify, it checks the number against the operator's prefix and a minimum length, then
 * stores it globally and starts account verification.
 */
using UnityEngine;
using UnityEngine.UI;

public class Box_PhoneNumber : HUDBox
{
	public GameObject objOoredoo;
	public GameObject objTelenor;
	public GameObject objMPT;
	public GameObject objMyTel;
	public UI_Button btnVerify;
	public InputField inputPhoneNum;
	TelecomType telecomType;
	static Box_PhoneNumber s_Instance = null;

	public static Box_PhoneNumber instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_PhoneNumber)) as Box_PhoneNumber;
				
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_PhoneNumber object. \n You have to have exactly one Box_PhoneNumber in the scene.");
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
		base.Started ();

		btnVerify.AddEventListener (this.gameObject, "onVerify", "onSelectionChanged");
	}

	protected override void OnScriptEnable()
	{
		base.OnScriptEnable ();
	}

	protected override void OnScriptDisable()
	{
		base.OnScriptDisable ();
	}

	public void Show(TelecomType telecomType)
	{
		base.Show ();

		this.telecomType = telecomType;
		// All four objects are turned off first, so a box reused for another operator shows just
		// one.
		objOoredoo.SetActive (false);
		objTelenor.SetActive (false);
		objMPT.SetActive (false);
		objMyTel.SetActive (false);

		switch (telecomType) 
		{
		case TelecomType.Ooredoo: objOoredoo.SetActive(true); break;
		case TelecomType.Telenor: objTelenor.SetActive(true); break;
		case TelecomType.MPT: objMPT.SetActive(true); break;
		case TelecomType.MyTel: objMyTel.SetActive(true); break;
		}
	}

	void onVerify()
	{
		if (!IsPhoneValid ()) {
			UI_MessageBox.instance.Show (this.gameObject, "ID_Warning", "ID_ValidPhoneNeeded", MessageBoxType.OK, 0, true);
			return;
		}

		// The box is hidden only after the check passes, so a rejected number leaves it open for
		// correction.
		Hide ();
		GlobalVariables.verifyingPhoneNum = inputPhoneNum.text;
		AldaRex.FBAccountKit.instance.StartVerification (this.gameObject, inputPhoneNum.text);
	}

	bool IsPhoneValid()
	{
		string prefix = string.Empty;

		switch (telecomType) 
		{
		case TelecomType.Telenor: prefix = "097"; break;
		case TelecomType.Ooredoo: prefix = "099"; break;
		case TelecomType.MyTel: prefix = "096"; break;
		case TelecomType.MPT: prefix = "09"; break;
		}

		// Contains matches the prefix anywhere in the text, not only at the start. Because MPT's
		// 09 occurs inside the other prefixes, numbers accepted for the other operators also pass
		// for MPT.
		if (!inputPhoneNum.text.Contains (prefix))
			return false;

		// Example: 097123456 has 9 characters and passes for Telenor, while 0971234 fails here.
		if (inputPhoneNum.text.Length < 9)
			return false;

		return true;
	}
}
