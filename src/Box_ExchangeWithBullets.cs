/*
 * Lets the player trade coins for bullets. Show sets the rate to 0.08, ranges the slider from 100
 * to the coin balance and draws the preview, and onSliderChanged updates both counts as the slider
 * moves. onExchange first removes the chosen coins through AddCredits; only when that returns OK
 * does callbackAddCredits add the bullets, and callbackExchange reports the final result.
 * fBulletsToExchange carries the bullet count between those two requests.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AldaRex;

public class Box_ExchangeWithBullets : HUDBox
{
	static Box_ExchangeWithBullets mInstance = null;
	
	public static Box_ExchangeWithBullets Instance
	{
		get
		{
			if (mInstance == null) 
			{
				mInstance = FindObjectOfType(typeof(Box_ExchangeWithBullets)) as Box_ExchangeWithBullets;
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
	public Text txtBullets;
	public Text txtExchangeRate;
	
	public UI_Slider slider;
	public UI_Button btnExchange;
	
	
	
	protected override void Started ()
	{
		base.Started ();
		
		btnExchange.AddEventListener(gameObject, "onExchange", "onSelectionChanged");
		
		slider.AddEventListener(gameObject, "onSliderChanged");
	}
	
	
	/// <summary>
	/// Set in onExchange before the coin request and read in callbackAddCredits to add the bullets.
	/// </summary>
	float fBulletsToExchange;
	float fExchangeRate = 1.0f;

	public override void Show ()
	{
		base.Show();
		
		// Replaces the initial 1.0 on every Show.
		fExchangeRate = 0.08f;
		
		// Below 1000 coins a warning is shown and Hide is called.
		if(PR_Player.Credentials.biC < 1000)
		{
			UI_MessageBox.Instance.Show(gameObject, "Warning!", "You need at least 1000 coins in your account in order to to exchange with bullets", MessageBoxType.OK);
			
			Hide();
		}

		slider.Slider.minValue = 100;
		slider.Slider.maxValue = PR_Player.Credentials.biC;
		slider.Slider.value = 100;
		
		// The label gives bullets per 100 coins, about 8 at a 0.08 rate.
		txtExchangeRate.text = "Exchange Rate 100 coins = " + fExchangeRate * 100 + " bullets";
		onSliderChanged (slider.Slider.value);
	}

	void onSliderChanged(float val)
	{
		txtCoins.text = ((int)(val)).ToString();
		// Counts are truncated by the int cast: 1000 coins at 0.08 give about 80 bullets, and any
		// fraction is dropped.
		txtBullets.text = ((int)(val * fExchangeRate)).ToString();
	}
	
	public void onExchange()
	{
		this.Hide();
		
		fBulletsToExchange = slider.Slider.value * fExchangeRate;
		
		BusyIndicatorBox.Instance.Show();
		
		// The slider amount goes to AddCredits as a negative number, to remove coins.
		PR_Player.AddCredits(-(long)slider.Value, "exchange", "bullets", callbackAddCredits);
	}

	protected int callbackAddCredits(WWW www)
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
				// Bullets are added only after the coin step returned OK; the count is truncated
				// to an int.
				PR_Player.AddKeyValueField((int)fBulletsToExchange, "bullets", callbackExchange);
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
				UI_MessageBox.Instance.Show(null, "Successful", "We've successfully exchanged the coins to the bullets!", MessageBoxType.OK);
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
