/*
 * Lets the player withdraw coins or gems from the bank in steps of 1000 using a slider. Show sets
 * the slider range from the bank balance. Each slider change recomputes the amount and the
 * remaining balance shown. The exchange button sends the request, and the server response opens a
 * success or error message box.
 */
using UnityEngine;
using System.Collections;
using AldaRex;

public class Box_WithdrawFromBank : HUDBox 
{
	public FontSelector txtBankMoney;
	public FontSelector txtAmountToExchange;
	public UI_Slider slider;
	public UI_Button btnExchange;
	public GameObject objCoins;
	public GameObject objGems;

	static Box_WithdrawFromBank s_Instance = null;
	public static Box_WithdrawFromBank instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(Box_WithdrawFromBank)) as Box_WithdrawFromBank;
				if (Box_WithdrawFromBank.s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	private int maxAmount;
	/// <summary>
	/// Set by Show and read by onExchange to choose between coin and gem withdrawal.
	/// </summary>
	private bool isCoin;
	private int amountToExchange;

	protected override void Started ()
	{
		base.Started ();

		btnExchange.AddEventListener (gameObject, "onExchange");
		slider.AddEventListener (gameObject, "onSliderChanged");
	}

	public void Show(bool isCoin = true)
	{
		base.Show ();

		this.isCoin = isCoin;
		slider.slider.minValue = 1;
		objCoins.SetActive (false);
		objGems.SetActive (false);

		maxAmount = (int)PR_Player.Player.bank_credits;
		if (!isCoin) {
			objGems.SetActive (true);
			maxAmount = (int)PR_Player.Player.bank_gems;
		} else {
			objCoins.SetActive (true);
		}

		txtBankMoney.SetText(maxAmount.ToString ());
		// Slider units are thousands, using integer division: a balance of 4500 gives a maximum of
		// 4, so at most 4000 can be withdrawn.
		slider.slider.maxValue = maxAmount/1000;
		slider.slider.value = 0;
		// Called directly, so the labels reflect the reset value without waiting for a slider
		// event.
		onSliderChanged (slider.slider.value);
	}

	float exchangeRate = 1;
	void onSliderChanged(float val)
	{
		// A slider value of 3 means 3000; the balance label then shows the balance minus that
		// amount.
		amountToExchange = (int)(val * 1000);
		txtBankMoney.SetText ((maxAmount - amountToExchange).ToString());
		txtAmountToExchange.SetText (amountToExchange.ToString ());
	}

	public void onExchange()
	{
		// The box hides before the request is sent; the busy indicator stays until
		// callbackExchange runs.
		Hide ();
		BusyIndicatorBox.instance.ShowWithoutBackground ();
		if (isCoin) {
			PR_Player.WithdrawlCreditsFromBank (amountToExchange, callbackExchange);
		} else {
			PR_Player.WithdrawlGemsFromBank (amountToExchange, callbackExchange);
		}
	}

	protected int callbackExchange( WWW www )
	{
		BusyIndicatorBox.instance.Hide ();
		if ( string.IsNullOrEmpty( www.error ) )
		{
			int responseCode = -1;
			// Only response code 200 counts as success; any other code shows the raw response
			// text.
			Hashtable responseParams = PR_Resource.LoadData( www.text, out responseCode );

			if ( responseCode == 200 )
			{
				UI_MessageBox.instance.Show(null, "ID_Successful", "ID_SuccessfullyWithdrawled", MessageBoxType.OK, -1, true);
			}
			else
			{
				UI_MessageBox.instance.Show(null, "ID_Error", www.text, MessageBoxType.OK, -1, true);
			}
		}
		else
		{
			UI_MessageBox.instance.Show(null, "Error", www.error, MessageBoxType.OK, -1, false);
		}
		return 0;
	}
}
