using UnityEngine;

/// <summary>
/// The player's own profile (Box_MyProfile's) with the coins, gems, money points and tickets. The main menu
/// closes while it is open; back brings the main menu back.
/// </summary>
public class Box_MyProfileExtended : Box_MyProfile
{
	private static Box_MyProfileExtended s_Instance = null;

	public static Box_MyProfileExtended instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_MyProfileExtended)) as Box_MyProfileExtended;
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

	protected override void InitialiseData()
	{
		base.InitialiseData();
		txtCoins.SetText(MyUtility.toShortCurrency(GlobalVariables.Player.credits, true), false, ELanguage.None, false);
		txtGems.SetText(MyUtility.toShortCurrency(GlobalVariables.Player.gems, true), false, ELanguage.None, false);
		txtMoneyPoints.SetText(GlobalVariables.Player.money_points.ToString(), false, ELanguage.None, false);
		txtTickets.SetText(GlobalVariables.Player.tickets.ToString(), false, ELanguage.None, false);
	}

	protected override void onBack()
	{
		Hide();
		MainMenuManager.instance.CreateBox(MenuType.MainMenu);
	}
}
