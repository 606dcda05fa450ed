/*
 * Shows the coins and gems from a bonus, and the listener overload also awards them. The base
 * amount is raised by a per-player extra from the player's key-value data, credited with a daily
 * or hourly reason, and then the claim is sent to the server. A successful claim schedules a local
 * notification for when the next bonus is due. ShowOnly displays amounts without awarding
 * anything, and closing with back tells the stored listener to resync the bonus time.
 */
using UnityEngine;
using AldaRex;

public class Box_BonusClaimed : HUDBox
{
	private static Box_BonusClaimed s_Instance = null;
	public static Box_BonusClaimed instance {
		get 
		{
			if (s_Instance == null) 
			{
				s_Instance = FindObjectOfType(typeof (Box_BonusClaimed)) as Box_BonusClaimed;
				if (s_Instance == null) 
				{
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
				
			}
			
			return s_Instance;
		}
	}
	
	void OnApplicationQuit ()
	{
		s_Instance = null;
	}
	
	public GameObject objCoins;
	public GameObject objGems;

	public FontSelector txtCoins;
	public FontSelector txtGems;

	/// <summary>
	/// Set only by the awarding Show; receives OnBonusTimeSynced when the box is closed with back.
	/// </summary>
	private GameObject listener;

	public void Show(GameObject listener, int coins, int gems, bool bDaily)
	{
		Show ();
		this.listener = listener;
		objCoins.SetActive (false);
		objGems.SetActive (false);
		string reason = "hourly_bonus";
		if(bDaily)
			reason = "daily_bonus";
		if(coins>0)
		{
			objCoins.SetActive(true);
			// Daily bonuses add the house extra and hourly ones the car extra; for example 500
			// coins plus a house extra of 200 awards and shows 700.
			if(bDaily)
				coins += GlobalVariables.Player.key_value_data.ParseInt("cur_house_bonus_credits");
			else 
				coins += GlobalVariables.Player.key_value_data.ParseInt("cur_car_bonus_credits");

			PR_PlayerBase.AddCredits(coins, reason, PR_Config.instance.appSKU, null);
			txtCoins.SetText(coins.ToString(), true, ELanguage.None, false);
		}
		if(gems>0)
		{
			// Gem extras are added only when the base gem amount is above zero, the same rule as
			// for coins.
			if(bDaily)
				gems += GlobalVariables.Player.key_value_data.ParseInt("cur_house_bonus_gems");
			else 
				gems += GlobalVariables.Player.key_value_data.ParseInt("cur_car_bonus_gems");

			objGems.SetActive(true);
			PR_PlayerBase.AddGems(gems, reason, PR_Config.instance.appSKU, null);
			txtGems.SetText(gems.ToString(), true, ELanguage.None, false);
		}
		//Reduce time do claim only when the coins and gems are added to the player
		if(bDaily)
			PR_Player.ClaimDailyBonus(callbackClaimedDailyBonus);
		else
			PR_Player.ClaimHourlyBonus(callbackClaimedHourlyBonus);
	}

	public void ShowOnly(int coins, int gems)
	{
		Show ();
		objCoins.SetActive (false);
		objGems.SetActive (false);
		if(coins>0)
		{
			objCoins.SetActive(true);
			txtCoins.SetText(coins.ToString(), true, ELanguage.None, false);
		}
		if(gems>0)
		{
			objGems.SetActive(true);
			txtGems.SetText(gems.ToString(), true, ELanguage.None, false);
		}
	}

	protected override void onBack()
	{
		base.onBack ();
		if(this.listener!=null)
		{
			listener.SendMessage("OnBonusTimeSynced");
		}
	}

	int callbackClaimedHourlyBonus(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			string msg = Localisation.instance.GetText("ID_HourlyBonusReady", ELanguage.Myanmar_Zawgyi);
			// 3600 seconds is one hour ahead, matching the hourly bonus.
			PR_PushNotificationsManager.instance.ScheduleLocalNotifications(System.DateTime.Now.AddSeconds(3600), msg, null, true);
		}
		return 0;
	}
	
	int callbackClaimedDailyBonus(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			string msg = Localisation.instance.GetText("ID_DailyBonusReady", ELanguage.Myanmar_Zawgyi);
			// 82800 seconds is 23 hours ahead.
			PR_PushNotificationsManager.instance.ScheduleLocalNotifications(System.DateTime.Now.AddSeconds(82800), msg, null, true);
		}
		return 0;
	}
}
