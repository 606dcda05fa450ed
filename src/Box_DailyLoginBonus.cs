/*
 * Runs the monthly daily-login bonus: it decides whether to open the box, builds one item per day
 * from a JSON config and claims the current day's reward. CheckDailyLogin reads
 * last_bonus_login_date and bonus_day_index from the player's custom data and then calls Show.
 * Show builds the item list once and remembers the entry whose day_index matches the player's.
 * onClaimBonus requests the matching coins, gems, car or house grant. callbackClaim then hides the
 * box, schedules a reminder, stores the claim time and updates bonus_day_index.
 */
using UnityEngine;
using System;
using AldaRex;
using Newtonsoft.Json.Linq;

public class Box_DailyLoginBonus : Box_FacebookWrapper 
{
	public RectTransform parentItems;
	public TextAsset configDailyLoginBonus;
    public UI_Button btnClaimBonus;
	/// <summary>
	/// Set after the first Show, so later calls return early and reuse the items already spawned
	/// instead of spawning them again.
	/// </summary>
	private bool bInitialised;

	DailyLoginItem curBonusItem;
	/// <summary>
	/// Config entry for the player's current day. It stays unset when no entry's day_index matches
	/// bonus_day_index.
	/// </summary>
	PR_DailyLogin dailyLogin;
	private static Box_DailyLoginBonus s_Instance = null;

	public static Box_DailyLoginBonus instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (Box_DailyLoginBonus)) as Box_DailyLoginBonus;
				if (s_Instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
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
		btnClaimBonus.AddEventListener(gameObject, "onClaimBonus", "onSelectionChanged");
	}

	public void CheckDailyLogin()
	{
		string lastLoginDate = PR_Utility.ParseString(GlobalVariables.Player.custom_data, "last_bonus_login_date", false);

		// No stored claim date means the player has never claimed, so the box opens at once.
		if (lastLoginDate == string.Empty)
		{
			Show ();
			return;
		}
		int day_index = PR_Utility.ParseInt(GlobalVariables.Player.custom_data, "bonus_day_index");
		DateTime lastLoginTime = PR_Utility.ParseDate (GlobalVariables.Player.custom_data, "last_bonus_login_date");

		// Example: a claim 25 hours ago gives hours = 25, so with day_index 5 the box shows. A
		// claim 23 hours ago, or day_index 30, keeps it hidden.
		TimeSpan span = (DateTime.UtcNow - lastLoginTime);
		int hours = Mathf.Abs ((int)span.TotalHours);
		if (hours > 23 && day_index < 30)
			Show ();
	}

	public override void Show()
	{
		base.Show();
        if (bInitialised)
            return;
		
		JArray bonus = new JArray();
		// An empty serialised asset is replaced by the configDailyLoginBonus resource. A parse
		// failure leaves bonus empty, so no items are spawned.
		if (string.IsNullOrEmpty(configDailyLoginBonus.text))
			configDailyLoginBonus = Resources.Load<TextAsset>("configDailyLoginBonus");
		try
		{
			bonus = JArray.Parse(configDailyLoginBonus.text);
		}
		catch (System.Exception)
		{
			
		}
		int day_index = PR_Utility.ParseInt(GlobalVariables.Player.custom_data, "bonus_day_index");
		foreach (JObject item in bonus)
		{
			PR_DailyLogin log = new PR_DailyLogin(item);
			DailyLoginItem node = SpawnManager.instance.SpawnDailyLoginItem();
			node.transform.SetParent(parentItems, false);
			node.transform.localPosition = new Vector3(0,0,0);
			node.transform.localScale = new Vector3(1,1,1);
			
			node.Initialise(gameObject, log);
			if (day_index == log.day_index)
			{
				curBonusItem = node;
				dailyLogin = log;
			}
		}

        bInitialised = true;
	}

	private void onClaimBonus()
	{
		BusyIndicatorBox.instance.ShowWithoutBackground();

		// Both singular and plural type names are accepted; a bonus_type that matches none of the
		// branches makes no request.
		if (dailyLogin.bonus_type == "coins" || dailyLogin.bonus_type == "coin")
		{
			PR_PlayerBase.AddCredits(dailyLogin.bonus_credits, "daily_login", dailyLogin.day_index.ToString(), callbackClaim);
		}
		else if (dailyLogin.bonus_type == "gems" || dailyLogin.bonus_type == "gem")
		{
			PR_PlayerBase.AddGems(dailyLogin.bonus_credits, "daily_login", dailyLogin.day_index.ToString(), callbackClaim);
		}
		else if (dailyLogin.bonus_type == "car")
		{
			AldaRex.PR_SellableItem.SendAsGift(dailyLogin.car_id, callbackClaim);
		}
		else if (dailyLogin.bonus_type == "house")
		{
			AldaRex.PR_SellableItem.SendAsGift(dailyLogin.house_id, callbackClaim);
		}
	}
	
	
	protected virtual int callbackClaim(WWW www)
	{
		BusyIndicatorBox.instance.Hide();
		if (string.IsNullOrEmpty(www.error))
		{
			int code = -1;
			
			JObject result = PR_Resource.LoadJData(www.text, out code);
			if (code == PR_Resource.HTTP_OK)
			{
				//automatically hide the dialog once a bonus claimed
				Hide ();
				PR_PushNotificationsManager.instance.ScheduleLocalNotifications(
					System.DateTime.Now.AddHours(23),
					"Your monthly login bonus is now ready to claim. Play now and win more prizes!",
					null, true);
				PR_PlayerBase.UpdateCustomDataField("last_bonus_login_date", System.DateTime.UtcNow.ToString(), null);


				PR_PlayerBase.AddCustomDataField("bonus_day_index", 1, null);
				ToastBox.instance.Show("ID_DailyBonusClaimed", true);
			}
			else
			{
				UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK);
			}
			
		}
		else
		{
			if (!PR_Config.bReleaseVersion)
				Debug.Log (www.error);
			
			BusyIndicatorBox.instance.Hide();
			UI_MessageBox.instance.Show(gameObject, "Error", www.error, MessageBoxType.OK);
		}
		return 0;
	}
}
