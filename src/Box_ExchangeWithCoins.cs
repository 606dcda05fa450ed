/*
 * Lets the player trade gems for coins in steps of 100 gems. Show reads the rate from
 * MyConfigurationsManager, sizes the slider from the gem balance and draws the preview.
 * onSliderChanged turns the step count into gem and coin counts, and onExchange sends the gem
 * amount and rate to ExchangeGemsToCredits. callbackExchange reports the result.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AldaRex;

public class Box_ExchangeWithCoins : HUDBox
{
	private static Box_ExchangeWithCoins mInstance = null;
	public static Box_ExchangeWithCoins Instance
	{
		get
		{
			if (mInstance == null) 
			{
				mInstance = FindObjectOfType(typeof(Box_ExchangeWithCoins)) as Box_ExchangeWithCoins;
				if (mInstance == null)
				{
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}
			return mInstance;
		}
	}
	
	void OnApplicationQuit () 
	{
		mInstance = null;
	}
	
	public Text txtCoins;
	public Text txtGems;
	public Text txtExchangeRate;
	
	public UI_Slider slider;
	public UI_Button btnExchange;
	
	
	
	protected override void Started ()
	{
		base.Started ();
		
		btnExchange.AddEventListener(gameObject, "onExchange", "onSelectionChanged");
		
		slider.AddEventListener(gameObject, "onSliderChanged");
	}
	
	float fExchangeRate = 1.0f;

	public override void Show ()
	{
		base.Show();
		
		// Read again on every Show, so a changed configuration applies the next time the box
		// opens.
		fExchangeRate = MyConfigurationsManager.Instance.GetExchangeRateFromGemsToCoins();
		
		if(PR_Player.Credentials.biG < 10)
		{
			UI_MessageBox.Instance.Show(gameObject, "Warning!", "You need at least 10 gems in your account in order to to exchange with gems", MessageBoxType.OK);
			
			Hide();
		}

		int maxValue = (int)PR_Player.Credentials.biG;
		// The balance is clamped to 1..4000 and divided by 100 as an int, so the slider counts
		// 100-gem steps: 2550 gems give a maximum of 25, and 9000 gems are capped at 40.
		maxValue = Mathf.Clamp(maxValue, 1, 4000);
		
		slider.Slider.maxValue = maxValue / 100;
		slider.Slider.minValue = 1;
		slider.Slider.value = 1;
		
		txtExchangeRate.text = "Exchange Rate 10 gems = " + fExchangeRate * 10 + " coins";
		onSliderChanged (slider.Slider.value);
	}

	void onSliderChanged(float val)
	{
		// One step is 100 gems; coins are steps times 100 times the rate, truncated, so at a rate
		// of 2, three steps show 300 gems and 600 coins.
		txtGems.text = ((int)val * 100).ToString();
		txtCoins.text = ((int)(val * 100f * fExchangeRate)).ToString();
	}
	
	public void onExchange()
	{
		this.Hide();
		
		BusyIndicatorBox.Instance.Show();
		
		// Steps times 100 gives the gem amount, matching the preview.
		PR_Player.ExchangeGemsToCredits((long)slider.Value * 100, fExchangeRate, callbackExchange);
	}
	
	protected int callbackExchange(WWW www)
	{
		BusyIndicatorBox.Instance.Hide();
		
		if(string.IsNullOrEmpty(www.error))
		{
			//Recieved data from server
			//Handle resource availble, get response code
			int responseCode = -1;
			Hashtable data = PR_Resource.LoadData(www.text, out responseCode);
			
			//If process was successful then continue getting data
			if(responseCode == PR_Resource.HTTP_OK)
			{
				UI_MessageBox.Instance.Show(null, "Successful", "We've successfully exchanged the gems to the coins!", MessageBoxType.OK);
			}
			else
			{
				UI_MessageBox.Instance.Show(null, "Error", www.text, MessageBoxType.OK);
			}
		}
		else
		{
			UI_MessageBox.Instance.Show(null, "Error", www.error, MessageBoxType.OK);
		}
		
		return 0;
	}
}
