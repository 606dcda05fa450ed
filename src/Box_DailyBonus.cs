/*
 * Shows the daily bonus box once the server confirms a bonus is due, with a car image taken from
 * the player's owned items. CheckForBonus asks the server. On an OK response the callback calls
 * Show, which resets the share and invite flags and counts on the profile, picks the sprite and
 * asks the server to sync the daily login time. A non-OK response stores the server's message in
 * GlobalVariables.dailyLoginBonusTime and does not show the box.
 */
using UnityEngine;
using System.Collections;
using System;
using AldaRex;

public class Box_DailyBonus : Box_FacebookWrapper 
{
    public FontSelector txtCoins;
    public UnityEngine.UI.Image imgCar;
    public Sprite[] cars;
    public UI_Button btnInvite;
	public UI_Button btnBuyCars;
	/// <summary>
	/// Filled lazily by the instance getter from the scene, and set back to null in
	/// OnApplicationQuit.
	/// </summary>
	private static Box_DailyBonus s_Instance = null;

	public static Box_DailyBonus instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (Box_DailyBonus)) as Box_DailyBonus;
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
		btnInvite.AddEventListener(gameObject, "onInviteFriends", "onSelectionChanged");
		btnBuyCars.AddEventListener(gameObject, "onBuyCars", "onSelectionChanged");
	}

    public void CheckForBonus()
    {
        PR_Player.CheckDailyBonus(callbackDailyBonus);
    }

    public override void Show()
    {
        base.Show(); 
        PR_Profile.CanShare = false;
        PR_Profile.CanInvite = false;
        PR_Profile.ShareCount = 0;
        PR_Profile.InviteCount = 0;

        // Index into cars, which stays 0 when the player has no items. The checks run from the
        // highest index down, so the best owned car wins: an item list holding both car_hondafit
        // and car_lexus gives 5.
        int carIndex = 0;
        if (GlobalVariables.Player.items != null && GlobalVariables.Player.items.Count > 0)
        {
            String itemList = PR_Player.Player.itemListString();
            if (itemList.Contains("car_ferrari"))
                carIndex = 10;
            else if (itemList.Contains("car_chevrolet"))
                carIndex = 9;
            else if (itemList.Contains("car_nissangtr"))
                carIndex = 8;
            else if (itemList.Contains("car_nissanfairlady"))
                carIndex = 7;
            else if (itemList.Contains("car_mitsubishievo"))
                carIndex = 6;
            else if (itemList.Contains("car_lexus"))
                carIndex = 5;
            else if (itemList.Contains("car_mark2"))
                carIndex = 4;
            else if (itemList.Contains("car_mazdarx8"))
                carIndex = 3;
            else if (itemList.Contains("car_hondacivic"))
                carIndex = 2;
            else if (itemList.Contains("car_hondafit"))
                carIndex = 1;
            else if (itemList.Contains("car_suzukiswift"))
                carIndex = 0;
            else
                carIndex = 0;
        }

        // cars must hold at least 11 sprites, because carIndex can reach 10.
        imgCar.sprite = cars[carIndex];
        PR_Player.UpdateDailyLoginSyncedTime(null);
    }
        



    
    private int callbackDailyBonus(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			int code = -1;
			Hashtable result = PR_Resource.LoadData(www.text, out code);
			if (code == PR_Resource.HTTP_OK)
			{
				Show();
            }
            else
            {
                Hashtable response = (Hashtable)MiniJSONL.jsonDecode(www.text);
                GlobalVariables.dailyLoginBonusTime = PR_Utility.ParseString(response, "message");
            }
		}
		
		return 0;
    }
}
