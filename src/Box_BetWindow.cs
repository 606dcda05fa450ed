/*
 * Offers eight bet buttons as multiples of the room's minimum bet, the last being a capped
 * maximum, and passes the chosen amount to Box_MyAvater.instance.onPlaceBet. Show refreshes the
 * button labels each time the box opens. It also starts a coroutine that, when the controller is
 * not a human player, waits 4 or 5 seconds and places an automatic bet. Every bet path calls Hide
 * first, which also stops the network manager's timer when one exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using AldaRex;

public class Box_BetWindow : Box_CardBet
{
	/// <summary>
	/// Buttons one to seven stand for 1, 3, 5, 10, 15, 20 and 30 times the minimum bet; button
	/// eight stands for maxBetAmount.
	/// </summary>
	public UI_Button btnBet01;
	public UI_Button btnBet02;
	public UI_Button btnBet03;
	public UI_Button btnBet04;
	public UI_Button btnBet05;
	public UI_Button btnBet06;
	public UI_Button btnBet07;
	public UI_Button btnBet08;
	
	private static Box_BetWindow s_Instance = null;
	/// <summary>
	/// Found with FindObjectOfType on first use and cached; when no such object is in the scene it
	/// only logs and returns null.
	/// </summary>
	public static Box_BetWindow instance {
		get 
		{
			if (s_Instance == null) 
			{
				s_Instance = FindObjectOfType(typeof (Box_BetWindow)) as Box_BetWindow;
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
		// Clears the cached static reference when the application quits.
		s_Instance = null;
	}

	/// <summary>
	/// Computed in Show and reused by onBet08, so it reflects the bank money at the time the box
	/// was last shown.
	/// </summary>
	private int maxBetAmount;
	protected override void Started ()
	{
		base.Started ();
		// Each button calls the named method on this object by string, so the onBet01 to onBet08
		// names must stay in step with these calls.
		btnBet01.AddEventListener(gameObject, "onBet01", "onSelectionChanged");
		btnBet02.AddEventListener(gameObject, "onBet02", "onSelectionChanged");
		btnBet03.AddEventListener(gameObject, "onBet03", "onSelectionChanged");
		btnBet04.AddEventListener(gameObject, "onBet04", "onSelectionChanged");
		btnBet05.AddEventListener(gameObject, "onBet05", "onSelectionChanged");
		btnBet06.AddEventListener(gameObject, "onBet06", "onSelectionChanged");
		btnBet07.AddEventListener(gameObject, "onBet07", "onSelectionChanged");
		btnBet08.AddEventListener(gameObject, "onBet08", "onSelectionChanged");
	}

	public override void Show()
	{
		base.Show();
		btnBet01.SetText(GlobalVariables.MinBetAmount.toShortCurrency(true), false, ELanguage.None, false);
		btnBet02.SetText((GlobalVariables.MinBetAmount*3).toShortCurrency(true), false, ELanguage.None, false);
		btnBet03.SetText((GlobalVariables.MinBetAmount*5).toShortCurrency(true), false, ELanguage.None, false);
		btnBet04.SetText((GlobalVariables.MinBetAmount*10).toShortCurrency(true), false, ELanguage.None, false);
		btnBet05.SetText((GlobalVariables.MinBetAmount*15).toShortCurrency(true), false, ELanguage.None, false);
		btnBet06.SetText((GlobalVariables.MinBetAmount*20).toShortCurrency(true), false, ELanguage.None, false);
		btnBet07.SetText((GlobalVariables.MinBetAmount*30).toShortCurrency(true), false, ELanguage.None, false);
		int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
		// Example: a minimum of 1000 and a bank of 30000 give 50000, which is then capped to
		// 30000.
		maxBetAmount = GlobalVariables.MinBetAmount*50;
		if(maxBetAmount>bankMoney)
		{
			maxBetAmount = bankMoney;
		}
		btnBet08.SetText(maxBetAmount.toShortCurrency(true), false, ELanguage.None, false);
		StartCoroutine(DoAIBehaviours());
	}

	IEnumerator DoAIBehaviours()
	{
		if(GlobalVariables.controllerType != ControllerType.Player)
		{
			// Both arguments are ints, so the int overload runs and excludes its upper bound,
			// giving a wait of 4 or 5 whole seconds.
			yield return new WaitForSeconds(UnityEngine.Random.Range(4, 6));
			int minBetAmount = GlobalVariables.MinBetAmount;
			int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
			int maxBetToPlace = bankMoney/2;
			float betToPlace = maxBetToPlace;
			// A bank below 10 minimums bets all of it, above 20 bets half, above 10 bets a third,
			// and exactly 10 minimums bets a quarter.
			if(bankMoney<minBetAmount*10)
			{
				betToPlace = bankMoney;
			}
			else if(bankMoney>minBetAmount*20)
			{
				betToPlace = maxBetToPlace;
			}
			else if(bankMoney>minBetAmount*10)
			{
				// Integer division happens before the float is stored: a bank of 16000 gives 5333.
				betToPlace = bankMoney/3;
			}
			else
			{
				betToPlace = bankMoney/4;
			}
			Hide ();
			// Rounds up to a whole multiple of 1000: 5333 becomes 5.333, ceils to 6 and ends as
			// 6000.
			betToPlace = betToPlace/1000;
			betToPlace = Mathf.CeilToInt(betToPlace)*1000;
			Box_MyAvater.instance.onPlaceBet((int)betToPlace);
		}
	}

	IEnumerator ShowWithDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		base.Show();
	}

	/// <summary>
	/// Every onBet handler and the automatic bet pass through here before betting, so the timer
	/// stops whenever a bet is made; the null check covers scenes with no network manager.
	/// </summary>
	public override void Hide ()
	{
		base.Hide ();
		if(PhotonNetworkManager.instance!=null)
		{
			PhotonNetworkManager.instance.StopTimer();
		}
	}

	void onBet01()
	{
		Hide();
		Box_MyAvater.instance.onPlaceBet(GlobalVariables.MinBetAmount);
	}

	void onBet02()
	{
		Hide();
		Box_MyAvater.instance.onPlaceBet(GlobalVariables.MinBetAmount*3);
	}

	void onBet03()
	{
		Hide();
		Box_MyAvater.instance.onPlaceBet(GlobalVariables.MinBetAmount*5);
	}

	void onBet04()
	{
		Hide();
		Box_MyAvater.instance.onPlaceBet(GlobalVariables.MinBetAmount*10);
	}

	void onBet05()
	{
		Hide();
		Box_MyAvater.instance.onPlaceBet(GlobalVariables.MinBetAmount*15);
	}

	void onBet06()
	{
		Hide();
		Box_MyAvater.instance.onPlaceBet(GlobalVariables.MinBetAmount*20);
	}

	void onBet07()
	{
		Hide();
		Box_MyAvater.instance.onPlaceBet(GlobalVariables.MinBetAmount*30);
	}

	void onBet08()
	{
		Hide();
		Box_MyAvater.instance.onPlaceBet(maxBetAmount);
	}

	/// <summary>
	/// Parses the reply and, on HTTP_OK, copies the local credits count into the player's network
	/// Money property, widened to long, and refreshes the avatar info; a request error or another
	/// status shows the raw text in a message box.
	/// </summary>
	int callbackUpdateCredits(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			BusyIndicatorBox.instance.Hide();
			int statusCode = -1;
			Hashtable dic = PR_Resource.LoadData(www.text, out statusCode);
			if(statusCode == PR_Resource.HTTP_OK)
			{
				int val = PlayerUtility.GetPlayerCreditsLeft();
				PhotonUtility.SetPlayerProperties (PhotonNetwork.player, PhotonEnums.Player.Money, (long)val);
				AvaterManager.instance.UpdatePlayerInfo();
			}
			else
			{
				UI_MessageBox.instance.Show(null, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		}
		else
		{
			UI_MessageBox.instance.Show(null, "Error", www.error, MessageBoxType.OK, -1, false);
		}
		return 0;
	}
}
