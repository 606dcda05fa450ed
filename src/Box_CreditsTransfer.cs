/*
 * Dialog for sending credits to another id. Opening it sizes a slider in thousands from the
 * player's balance, and moving the slider writes the amount into the text field. The transfer
 * button then sends that amount and waits for the server reply under a busy indicator.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Box_CreditsTransfer : HUDBox
{
	public InputField inputFieldAmount;
	public UI_Slider slider;
	public UI_Button btnTransfer;
	static Box_CreditsTransfer s_Instance = null;
	bool bUser = false;
	string id_to_transfer;

	public static Box_CreditsTransfer instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_CreditsTransfer)) as Box_CreditsTransfer;
				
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

	public void Show(string id_to_transfer, bool bUser)
	{
		base.Show ();

		// The balance is clamped to 10..40000 and then divided by 1000 with integer division. So
		// 25,500 credits gives a slider maximum of 25, and any balance above 40,000 caps at 40.
		int maxCredits = (int)AldaRex.PR_Player.Player.credits;
		maxCredits = Mathf.Clamp (maxCredits, 10, 40000);

		slider.slider.minValue = 10f;
		slider.slider.value = 10f;
		slider.slider.minValue = 1f;
		slider.slider.maxValue = maxCredits / 1000;
		slider.slider.value = 1f;
		this.id_to_transfer = id_to_transfer;
		this.bUser = bUser;
	}

	protected override void Started()
	{
		base.Started ();

		btnTransfer.AddEventListener (this.gameObject, "onTransfer", "onSelectionChanged");
		slider.AddEventListener (this.gameObject, "onSliderChanged");
	}

	void onTransfer()
	{
		if (inputFieldAmount.text == string.Empty)
		{
			UI_MessageBox.instance.Show (this.gameObject, "ID_Warning", "ID_SpecifyTransferAmount");
			return;
		}

		BusyIndicatorBox.instance.Show ();
		AldaRex.PR_PlayerBase.TransferCredits (id_to_transfer, int.Parse (inputFieldAmount.text), callbackTransfer);
	}

	void onSliderChanged(float val)
	{
		// Casts to int before scaling, so a slider value of 2.7 writes 2000.
		inputFieldAmount.text = ((int)val * 1000).ToString ();
	}

	int callbackTransfer(WWW www)
	{
		// Hidden first on every path, matching the Show in onTransfer.
		BusyIndicatorBox.instance.Hide ();

		if (string.IsNullOrEmpty (www.error)) {
			int code = -1;
			Hashtable result = AldaRex.PR_Resource.LoadData(www.text, out code);
			
			if (code == (int)EResponse.OK)
			{
				// Show does not reset this field, so clearing it here means the next opening
				// starts without an amount.
				inputFieldAmount.text = string.Empty;

				UI_MessageBox.instance.Show(gameObject, "ID_Successful", "ID_TransferCompleted", MessageBoxType.OK, 0, true);
				Hide();
			} 
			
			else
				UI_MessageBox.instance.Show(this.gameObject, "Error", www.text);
		}

		else
			UI_MessageBox.instance.Show(this.gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);

		return 0;
	}
}
