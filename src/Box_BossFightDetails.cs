/*
 * Shows the reward details of a boss fight passed in by the caller and stores it as the global
 * boss fight. The reward is in credits if there are any, otherwise in gems, with the dealer's
 * matching balance beside it. Back reopens Box_BossFight, which fetches the boss fight again. The
 * leaderboard button records this menu as the last one before opening the leaderboard.
 */
using UnityEngine;
using AldaRex;

public class Box_BossFightDetails : HUDBox 
{
	private static Box_BossFightDetails s_Instance = null;
	public static Box_BossFightDetails instance {
		get 
		{
			if (s_Instance == null) 
			{
				s_Instance = FindObjectOfType(typeof (Box_BossFightDetails)) as Box_BossFightDetails;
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
	public FontSelector txtBossMoney;
	public FontSelector txtAmountCanTake;
	public FontSelector txtRewards;

	public UI_Button btnLeaderboards;

	protected override void Started ()
	{
		base.Started ();
		btnLeaderboards.AddEventListener(gameObject, "onLeaderboards", "onSelectionChanged");
	}
	
	public void Show (PR_BossFight bossFight)
	{
		Show ();
		GlobalVariables.bossFight = bossFight;
		objCoins.SetActive(false);
		objGems.SetActive(false);
		// Both stay 0 when the fight has neither credits nor gems.
		int amountTake = 0, bossMoney = 0;
		if(bossFight.credits > 0)
		{
			objCoins.SetActive(true);
			amountTake = bossFight.credits;
			bossMoney = bossFight.dealer_credits;
		}
		else if (bossFight.gems > 0)
		{
			objGems.SetActive(true);
			amountTake = bossFight.gems;
			bossMoney = bossFight.dealer_gems;
		}
		txtBossMoney.SetText(bossMoney.ToString(), false, ELanguage.None, false);
		txtAmountCanTake.SetText(amountTake.ToString(), false, ELanguage.None, false);
		txtRewards.SetText(bossFight.localised_description, false, ELanguage.None, false);
	}

	protected override void onBack ()
	{
		// Box_BossFight.Show requests fresh boss data, so going back also reloads it.
		Box_BossFight.instance.Show();
		Hide();
	}

	void onLeaderboards()
	{
		Hide();
		GlobalVariables.lastMenu = MenuType.BossFightMenu;
		MainMenuManager.instance.CreateBox(MenuType.LeaderboardMenu);
	}
}
