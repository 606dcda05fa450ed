/*
 * Runs the local player's betting turn in a multiplayer card round. It opens a raise panel, sets
 * up a bet slider from the room's current bet and the player's credits, and turns each choice into
 * updates of shared Photon room and player properties. Show either passes a player who has no
 * credits left straight to the next decision, or opens the panel; on bot-controlled clients it
 * also starts a coroutine that picks accept, raise, all-in or fold after a random delay. Every
 * paying action adds to the room's BankMoney, deducts credits through a server call whose callback
 * republishes the balance, and adds to the player's CurBetMoney. It then hands the turn on through
 * GoToNextDecision. GlobalVariables.moneyPaidForTheRound holds what this player has already put in
 * this round, so later actions pay only the difference.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using AldaRex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Box_ShowRaise : HUDBox
{
	/// <summary>
	/// Shows the bet to match, or who raised it and by how much.
	/// </summary>
	public Text txtMoney;
	/// <summary>
	/// Shows the raise total for the slider position, which is the slider multiple times
	/// MinBetAmount, capped at the player's credits when the slider moves.
	/// </summary>
	public Text txtRaiseMoney;

	/// <summary>
	/// The slider value is a multiple of GlobalVariables.MinBetAmount, not an amount of money.
	/// </summary>
	public UI_Slider slider;
	public UI_Button btnAccept;
	public UI_Button btnRaiseDouble;
	public UI_Button btnAllIns;
	public UI_Button btnFold;
	
	public RectTransform boxTransform;

	public Vector3 topPosition;
	public Vector3 bottomPosition;

	#region " Singleton "

	private static Box_ShowRaise s_Instance = null;
	/// <summary>
	/// Looks the instance up in the scene on first access and caches it; when none exists it logs
	/// and returns null.
	/// </summary>
	public static Box_ShowRaise instance
	{
		get
		{
			// lazy initialization
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_ShowRaise)) as Box_ShowRaise;

				if (s_Instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}

			return s_Instance;
		}
	}

	/// <summary>
	/// Clears the cache so a later access searches the scene again.
	/// </summary>
	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	#endregion

	bool bIsTimerStarted = false;
	bool bApplicationPaused = false;
	
	PR_Player player = null;

	/// <summary>
	/// Each button reports both its own action and a selection-change event to this object; slider
	/// moves go to onSliderChanged.
	/// </summary>
	protected override void Started()
	{
		base.Started();

		btnAccept.AddEventListener(gameObject, "onAccept", "onSelectionChanged");
		btnRaiseDouble.AddEventListener(gameObject, "onRaiseDouble", "onSelectionChanged");
		btnAllIns.AddEventListener(gameObject, "onAllIns", "onSelectionChanged");
		btnFold.AddEventListener(gameObject, "onFold", "onSelectionChanged");

		slider.AddEventListener(gameObject, "onSliderChanged");
	}

	/// <summary>
	/// curPlayer is not read. bRaised names the raiser in the text and raises the slider minimum to
	/// the current bet multiple, so a counter-raise cannot go below it.
	/// </summary>
	public void Show(PhotonPlayer curPlayer, bool bRaised)
	{
		btnAccept.SetInteractable(true);
		btnFold.SetInteractable(true);
		btnRaiseDouble.SetInteractable(true);

		Box_WaitingNextRound.instance.Hide();

		int betAmount = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurBetAmount);
		player = GlobalVariables.Player;
		int playerCreditsLeft = PlayerUtility.GetPlayerCreditsLeft();
		// A player with no credits left is never shown the panel and is moved on with a zero bet.
		if (playerCreditsLeft <= 0)
		{
			// For example, a bet of 400 with 100 already paid gives a debt of 300; the round is
			// then marked as fully paid.
			int debt = betAmount - GlobalVariables.moneyPaidForTheRound;
			GlobalVariables.moneyPaidForTheRound = betAmount;
			PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, new string[]
			{
				PhotonEnums.Player.Active,
				PhotonEnums.Player.NextRoundIn,
				PhotonEnums.Player.CurBetMoney
			}, new object[]
			{
				true,
				true,
				0
			});
			// The debt is recorded only while at least one player still has money.
			if (PhotonShowManager.instance.GetNumberOfPlayersWhoStillHasMoney() > 0)
			{
				PhotonShowManager.instance.AddRoundDebtForPlayer(PhotonNetwork.player, debt);
			}
			StartCoroutine(PhotonShowManager.instance.GoToNextDecision(0, PhotonNetwork.player, 1f));
		}
		else
		{
			base.Show();
			if (GlobalVariables.gameType == GameType.Show_AllIns)
			{
				btnAllIns.gameObject.SetActive(true);

				// All-in is enabled only when credits strictly exceed the bet, so credits of 500
				// against a bet of 500 disable it.
				if (playerCreditsLeft > betAmount)
				{
					btnAllIns.SetInteractable(true);
				}
				else
				{
					btnAllIns.SetInteractable(false);
				}
			}
			else
			{
				btnAllIns.gameObject.SetActive(false);
			}
			// A room bet of -2 falls back to the minimum bet, so the multiple below is computed
			// from a real amount.
			if (betAmount == -2)
			{
				betAmount = GlobalVariables.MinBetAmount;
			}

			// For example, a bet of 300 with a minimum of 100 gives a multiple of 3; the result is
			// kept between 1 and 50.
			int betMultiple = betAmount / GlobalVariables.MinBetAmount;
			betMultiple = Mathf.Clamp(betMultiple, 1, 50);

			slider.slider.minValue = 1f;
			slider.slider.maxValue = 20f;
			
			if (GlobalVariables.gameType == GameType.Show_AllIns)
			{
				slider.slider.maxValue = 50f;
				// In all-in games the slider top is the affordable multiple when that is under 50.
				// For example, 12000 coins gives 12000/1000 = 12, and non-coin credits of 40 give
				// 40/5 = 8.
				int affordableMultiple = playerCreditsLeft / 1000;
				if (!GlobalVariables.bIsCoins)
				{
					affordableMultiple = playerCreditsLeft / 5;
				}
				if (affordableMultiple < 50)
				{
					slider.slider.maxValue = affordableMultiple;
				}
			}
			slider.slider.value = betMultiple;

			// The cast truncates the slider value before multiplying, so the label always shows a
			// whole multiple of the minimum bet.
			txtRaiseMoney.text = MyUtility.toShortCurrency((int)slider.Value * GlobalVariables.MinBetAmount);
			txtMoney.text = MyUtility.toShortCurrency(betAmount);

			if (bRaised)
			{
				slider.slider.minValue = betMultiple;
				string raisedPlayerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.MoneyRaisedPlayer);
				PhotonPlayer raisedPlayer = null;
				if (raisedPlayerID != null)
				{
					raisedPlayer = PhotonUtility.GetPhotonPlayerFromID(raisedPlayerID);
				}
				if (raisedPlayer == null)
				{
					txtMoney.text = "Someone raised " + MyUtility.toShortCurrency(betAmount);
				}
				else
				{
					txtMoney.text = raisedPlayer.NickName + " raised " + MyUtility.toShortCurrency(betAmount);
				}
			}

			// Raising is blocked when credits are below the bet, or when the bet already reaches
			// the slider top. With a minimum of 100 and a top of 20, any bet of 2000 or more
			// blocks it.
			if (GlobalVariables.Player.credits < betAmount || betAmount >= GlobalVariables.MinBetAmount * slider.slider.maxValue)
			{
				btnRaiseDouble.SetInteractable(false);
			}
			else
			{
				btnRaiseDouble.SetInteractable(true);
			}
			// Starts a card sync each time the panel opens with credits left.
			StartCoroutine(PhotonCardgameManager.instance.SyncFirstTimeCards());

			if (GlobalVariables.controllerType == ControllerType.Bot)
			{
				if (GlobalVariables.gameType == GameType.Show ||
					GlobalVariables.gameType == GameType.Show_AllIns ||
					GlobalVariables.gameType == GameType.TexasPoker ||
					GlobalVariables.gameType == GameType.TexasPoker_AllIns)
				{
					StartCoroutine(DoAIBehaviours());
				}
				else if (GlobalVariables.gameType == GameType.BuuGyi)
				{
					StartCoroutine(DoBuGyiAIBehaviours());
				}
			}
		}
	}

	/// <summary>
	/// Bot decision for Show and Texas Poker games. It compares this player's estimated score and
	/// hand with the other active players and chooses by how many cards have been dealt and how
	/// high the bet has gone.
	/// </summary>
	private IEnumerator DoAIBehaviours()
	{
		if (GlobalVariables.controllerType == ControllerType.Human)
		{
			yield break;
		}

		// Locks all buttons so nothing can be pressed while the bot decides.
		btnAllIns.SetInteractable(false);
		btnFold.SetInteractable(false);
		btnAccept.SetInteractable(false);
		btnRaiseDouble.SetInteractable(false);

		// The integer overload of Random.Range excludes its upper bound, so the wait is 2, 3 or 4
		// seconds.
		yield return new WaitForSeconds(Random.Range(2, 5));

		int myScores = PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.EstimatedScores);
		string strMyCards = PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.Cards);

		// A missing or unparsable hand value leaves HighCard, because the exception is swallowed.
		HandValue myHandValue = HandValue.HighCard;
		try
		{
			myHandValue = (HandValue)System.Enum.Parse(typeof(HandValue), PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.HandValue), true);
		}
		catch (System.Exception) { }

		// maxHandValue is the hand of the highest-scoring player, not the highest hand seen; it
		// stays this player's own when nobody scores higher.
		int maxScores = myScores;
		HandValue maxHandValue = myHandValue;
		HandValue minHandValue = HandValue.Flush;
		foreach (PhotonPlayer p in PhotonNetwork.playerList)
		{
			bool bActive = PhotonUtility.GetPlayerProperties<bool>(p, PhotonEnums.Player.Active);
			if (bActive && p.UserId != PhotonNetwork.player.UserId)
			{
				int scores = PhotonUtility.GetPlayerProperties<int>(p, PhotonEnums.Player.Scores);
				HandValue handValue = HandValue.HighCard;
				try
				{
					handValue = (HandValue)System.Enum.Parse(typeof(HandValue), PhotonUtility.GetPlayerProperties<string>(p, PhotonEnums.Player.HandValue), true);
				}
				catch (System.Exception) { }

				if (handValue < minHandValue)
				{
					minHandValue = handValue;
				}

				if (scores > maxScores)
				{
					maxScores = scores;
					maxHandValue = handValue;
				}
			}
		}

		int numCards = PhotonCardgameManager.instance.GetNumCardsFromProperties();
		int curBetAmount = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurBetAmount);
		// Any bet other than the minimum counts as a raise, and a bet of up to 8 times the minimum
		// counts as small.
		bool hasSomeoneRaised = curBetAmount == GlobalVariables.MinBetAmount ? false : true;
		bool raisedSmall = curBetAmount <= GlobalVariables.MinBetAmount * 8 ? true : false;
		bool containsAce = strMyCards.Contains("Ace");

		// Texas Poker adds 3 to each threshold, giving 5, 6 and 7 cards in place of 2, 3 and 4.
		int finalCardsCountToCheck = 4;
		int secondCardsCountToCheck = 3;
		int firstCardsCountToCheck = 2;
		if (GlobalVariables.gameType == GameType.TexasPoker || GlobalVariables.gameType == GameType.TexasPoker_AllIns)
		{
			finalCardsCountToCheck = finalCardsCountToCheck + 3;
			secondCardsCountToCheck = secondCardsCountToCheck + 3;
			firstCardsCountToCheck = firstCardsCountToCheck + 3;
		}

		if (numCards >= finalCardsCountToCheck)
		{
			// Comparisons between hands rely on the declaration order of HandValue. "Best" here
			// means the top scorer's hand equals this player's own hand and is above HighCard.
			if (maxHandValue == myHandValue && maxHandValue != HandValue.HighCard)//have the best cards
			{
				if (GlobalVariables.gameType == GameType.Show_AllIns)
				{
					onAllIns();
				}
				else
				{
					// Puts the slider at 20, so the raise is 20 times the minimum bet.
					slider.slider.value = 20f;
					yield return new WaitForSeconds(2);
					onRaiseDouble();
				}
			}
			else if (raisedSmall == false)
			{
				// Against a large bet the bot accepts in three cases: it holds two pair or better
				// against at most three of a kind, the bet is at most 12 times the minimum, or it
				// holds an Ace against at most two pair. Otherwise it folds.
				if (myHandValue >= HandValue.TwoPair && maxHandValue <= HandValue.ThreeOfAKind)
				{
					onAccept();
				}
				else if (curBetAmount <= GlobalVariables.MinBetAmount * 12)
				{
					onAccept();
				}
				else if (containsAce && (int)maxHandValue <= (int)HandValue.TwoPair)//have a ace
				{
					onAccept();
				}
				else
				{
					onFold();
				}
			}
			else
			{
				onAccept();
			}
		}
		else if (numCards >= secondCardsCountToCheck)
		{
			// An estimated score of 200 or more leads to a raise when nobody has raised yet. After
			// a raise, the bot accepts only if its hand is at least the top scorer's, or if the
			// raise is small.
			if (myScores >= 200)
			{
				if (hasSomeoneRaised)
				{
					if ((myHandValue >= maxHandValue) || raisedSmall)
					{
						onAccept();
					}
					else
					{
						onFold();
					}
				}
				else
				{
					// Picks a multiple of 8, 9 or 10.
					slider.slider.value = Random.Range(8, 11);
					yield return new WaitForSeconds(2f);
					onRaiseDouble();
				}
			}
			else if (curBetAmount <= GlobalVariables.MinBetAmount * 12)
			{
				onAccept();
			}
			else if (raisedSmall || (int)maxHandValue <= (int)HandValue.TwoPair)
			{
				onAccept();
			}
			else
			{
				onFold();
			}
		}
		else if (numCards >= firstCardsCountToCheck)
		{
			if (myScores >= 200)//have a pair
			{
				// Picks a multiple from 12 to 19.
				slider.slider.value = Random.Range(12, 20);
                yield return new WaitForSeconds(2f);
                onRaiseDouble();
			}
			else
			{
				onAccept();
			}
		}
		else
		{
			onAccept();//1 card, fated by the first one
		}

	}

	/// <summary>
	/// Bot decision for BuuGyi, using BuGyiHandValue and its declaration order. Here a bet of up to
	/// 10 times the minimum counts as small.
	/// </summary>
	private IEnumerator DoBuGyiAIBehaviours()
	{
		if (GlobalVariables.controllerType == ControllerType.Human)
		{
			yield break;
		}

		btnAllIns.SetInteractable(false);
		btnFold.SetInteractable(false);
		btnAccept.SetInteractable(false);
		btnRaiseDouble.SetInteractable(false);

		yield return new WaitForSeconds(Random.Range(2, 5));

		int myScores = PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.EstimatedScores);
		string strMyCards = PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.Cards);

		BuGyiHandValue myHandValue = BuGyiHandValue.HighCard;
		try
		{
			myHandValue = (BuGyiHandValue)System.Enum.Parse(typeof(BuGyiHandValue), PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.BuGyiHandValue), true);
		}
		catch (System.Exception) { }

		int maxScores = myScores;
		BuGyiHandValue maxHandValue = myHandValue;
		BuGyiHandValue minHandValue = BuGyiHandValue.BuLay;
		foreach (PhotonPlayer p in PhotonNetwork.playerList)
		{
			bool bActive = PhotonUtility.GetPlayerProperties<bool>(p, PhotonEnums.Player.Active);
			if (bActive && p.UserId != PhotonNetwork.player.UserId)
			{
				int scores = PhotonUtility.GetPlayerProperties<int>(p, PhotonEnums.Player.Scores);
				BuGyiHandValue handValue = BuGyiHandValue.HighCard;
				try
				{
					handValue = (BuGyiHandValue)System.Enum.Parse(typeof(BuGyiHandValue), PhotonUtility.GetPlayerProperties<string>(p, PhotonEnums.Player.BuGyiHandValue), true);
				}
				catch (System.Exception) { }

				if (handValue < minHandValue)
				{
					minHandValue = handValue;
				}

				if (scores > maxScores)
				{
					maxScores = scores;
					maxHandValue = handValue;
				}
			}
		}

		int numCards = PhotonCardgameManager.instance.GetNumCardsFromProperties();
		int curBetAmount = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurBetAmount);
		bool hasSomeoneRaised = curBetAmount == GlobalVariables.MinBetAmount ? false : true;
		bool raisedSmall = curBetAmount <= GlobalVariables.MinBetAmount * 10 ? true : false;
		bool containsAce = strMyCards.Contains("Ace");

		// The middle stage matches exactly 4 cards. Any count below 4 falls through to accept.
		int finalCardsCountToCheck = 5;
		int secondCardsCountToCheck = 4;

		if (numCards >= finalCardsCountToCheck)
		{
			// This raises to 20 times the minimum only when the top scorer's hand equals this
			// player's own hand and is at least Pong.
			if (maxHandValue == myHandValue && maxHandValue >= BuGyiHandValue.Pong)//have the best cards
			{
				slider.slider.value = 20f;
                yield return new WaitForSeconds(2f);
				onRaiseDouble();
			}
			else if (raisedSmall == false)
			{
				// Against a large bet the bot accepts when holding BuPaa or better, or when the
				// top hand is at most BuSoon; otherwise it folds.
				if (myHandValue >= BuGyiHandValue.BuPaa || maxHandValue <= BuGyiHandValue.BuSoon)
				{
					onAccept();
				}
				else
				{
					onFold();
				}
			}
			else
			{
				onAccept();
			}
		}
		else if (numCards == secondCardsCountToCheck)
		{
			if (myScores >= 200)
			{
				// With a score of 200 or more and a hand at least the top scorer's, the bot raises
				// by 8 to 10 times the minimum. Otherwise it accepts.
				if (myHandValue >= maxHandValue)
				{
					slider.slider.value = Random.Range(8, 11);
                    yield return new WaitForSeconds(2f);
                    onRaiseDouble();
				}
				else
				{
					onAccept();
				}
			}
			else
			{
				onAccept();
			}
		}
		else
		{
			onAccept();//1 card, fated by the first one
		}

	}

	/// <summary>
	/// Calls the inherited parameterless Show, which skips the bet setup done by Show(PhotonPlayer,
	/// bool).
	/// </summary>
	IEnumerator ShowWithDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		Show();
	}

	/// <summary>
	/// Also stops the network turn timer, but only when that manager exists in the scene.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		if (PhotonNetworkManager.instance != null)
		{
			PhotonNetworkManager.instance.StopTimer();
		}

		bIsTimerStarted = false;
	}

	/// <summary>
	/// For example, a value of 7.6 truncates to 7; with a minimum of 100 that gives 700, and
	/// credits of 500 cap the label at 500.
	/// </summary>
	void onSliderChanged(float val)
	{
		int money = (int)val * GlobalVariables.MinBetAmount;

		int playerCreditsLeft = PlayerUtility.GetPlayerCreditsLeft();
		if (money >= playerCreditsLeft)
		{
			money = playerCreditsLeft;
		}

		txtRaiseMoney.text = MyUtility.toShortCurrency(money);
	}

	/// <summary>
	/// Hides the panel at once and does the payment 0.2 seconds later in AcceptDelay.
	/// </summary>
	public void onAccept()
	{
		Hide();
		Invoke("AcceptDelay", 0.2f);
	}

	void AcceptDelay()
	{
		int playerCreditsLeft = PlayerUtility.GetPlayerCreditsLeft();

		int betAmount = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurBetAmount);
		// A room bet of zero or below is treated as the minimum bet.
		if (betAmount <= 0)
		{
			betAmount = GlobalVariables.MinBetAmount;
		}

		int betMoney = betAmount - GlobalVariables.moneyPaidForTheRound;
		int debt = 0;
		// For example, a bet of 500 with 200 paid and 100 credits left gives a debt of 200 and a
		// payment of 100. The amount paid for the round becomes 300.
		if (betMoney > playerCreditsLeft)
		{
			GlobalVariables.hasDebtForRound = true;
			debt = betMoney - playerCreditsLeft;
			betMoney = playerCreditsLeft;

			PhotonShowManager.instance.AddRoundDebtForPlayer(PhotonNetwork.player, debt);
		}
		GlobalVariables.moneyPaidForTheRound = GlobalVariables.moneyPaidForTheRound + betMoney;

		int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
		// The bank grows by the amount actually paid. The raiser id is cleared to an empty string.
		PhotonUtility.SetRoomPropertiesArray(new string[]
		{
			PhotonEnums.Room.BankMoney,
			PhotonEnums.Room.MoneyRaisedPlayer			
		}, new object[]
		{
			bankMoney + betMoney,
			string.Empty
		});

		StartCoroutine(PhotonNetworkManager.instance.UpdateBankMoneyWithDelay(1.0f));
		GlobalVariables.playerBetMoney += betMoney;
		// callbackUpdateCredits handles the server reply and republishes the new balance.
		PlayerUtility.AddCredits(-betMoney, "bet_show", "accept", new System.Func<WWW, int>(this.callbackUpdateCredits));
		PhotonNetworkManager.instance.AddChips(AvaterManager.instance.GetTextSpawnpointPosition(), betMoney);

		int curBetMoney = PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.CurBetMoney);
		curBetMoney += betMoney;

		PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, new string[]
		{
			PhotonEnums.Player.Active,
			PhotonEnums.Player.NextRoundIn,
			PhotonEnums.Player.CurBetMoney
		}, new object[]
		{
			true,
			true,
			curBetMoney
		});

		// The full round bet is passed on, not the amount just paid.
		StartCoroutine(PhotonShowManager.instance.GoToNextDecision(betAmount, PhotonNetwork.player, 0.2f));

		AvaterManager.instance.UpdateMoney();
	}

	/// <summary>
	/// For example, a slider at 8 with a minimum of 100 raises to 800; with 200 already paid, 600
	/// is due. Both amounts are then capped at the remaining credits.
	/// </summary>
	void onRaiseDouble()
	{
		int raisedMoney = (int)slider.slider.value * GlobalVariables.MinBetAmount;

		int betMoney = raisedMoney - GlobalVariables.moneyPaidForTheRound;

		int playerCreditsLeft = PlayerUtility.GetPlayerCreditsLeft();
		// The paid amount is set to the uncapped raise total before the capping below.
		GlobalVariables.moneyPaidForTheRound = raisedMoney;

		betMoney = Mathf.Clamp(betMoney, 0, playerCreditsLeft);
		raisedMoney = Mathf.Clamp(raisedMoney, 0, playerCreditsLeft);

		int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
		PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, bankMoney + betMoney);
		PlayerUtility.AddCredits(-betMoney, "bet_show", "raise", new System.Func<WWW, int>(this.callbackUpdateCredits));
		PhotonNetworkManager.instance.AddChips(AvaterManager.instance.GetTextSpawnpointPosition(), betMoney);	
		GlobalVariables.playerBetMoney += betMoney;

		int curBetMoney = PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.CurBetMoney);
		curBetMoney += betMoney;

		PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, new string[]
		{
			PhotonEnums.Player.Active,
			PhotonEnums.Player.NextRoundIn,
			PhotonEnums.Player.CurBetMoney
		}, new object[]
		{
			true,
			true,
			curBetMoney
		});

		// The capped raise total is passed on, and the raiser is recorded after the turn has been
		// handed on.
		StartCoroutine(PhotonShowManager.instance.GoToNextDecision(raisedMoney, PhotonNetwork.player, 0.2f));

		Hide();

		PhotonUtility.SetRoomProperties(PhotonEnums.Room.MoneyRaisedPlayer, PhotonNetwork.player.UserId);

		AvaterManager.instance.UpdateMoney();
	}

	void onAllIns()
	{
		// Every remaining credit is paid in and also counted as this round's raise total.
		int raisedMoney = PlayerUtility.GetPlayerCreditsLeft();

		int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
		PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, bankMoney + raisedMoney);
		PlayerUtility.AddCredits(-raisedMoney, "bet_show", "raise", new System.Func<WWW, int>(this.callbackUpdateCredits));
		PhotonNetworkManager.instance.AddChips(AvaterManager.instance.GetTextSpawnpointPosition(), raisedMoney);
		GlobalVariables.playerBetMoney += raisedMoney;
		GlobalVariables.moneyPaidForTheRound += raisedMoney;

		int curBetMoney = PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.CurBetMoney);
		curBetMoney += raisedMoney;

		PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, new string[]
		{
			PhotonEnums.Player.Active,
			PhotonEnums.Player.NextRoundIn,
			PhotonEnums.Player.CurBetMoney
		}, new object[]
		{
			true,
			true,
			curBetMoney
		});

		StartCoroutine(PhotonShowManager.instance.GoToNextDecision(raisedMoney, PhotonNetwork.player, 0.2f));

		Hide();

		PhotonUtility.SetRoomProperties(PhotonEnums.Room.MoneyRaisedPlayer, PhotonNetwork.player.UserId);

		AvaterManager.instance.UpdateMoney();
	}

	/// <summary>
	/// Always returns 0. When the request and the response status both succeed, it publishes the
	/// credits as the player's Money property, cast to long. Otherwise it shows the error text in a
	/// message box.
	/// </summary>
	private int callbackUpdateCredits(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			BusyIndicatorBox.instance.Hide();

			int statusCode = -1;

			Hashtable htResponse = PR_Resource.LoadData(www.text, out statusCode);
			if (statusCode == PR_Resource.HTTP_OK)
			{
				int nMoney = PlayerUtility.GetPlayerCreditsLeft();
				Debug.Log("Credits now: " + nMoney);
				PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.Money, (long)nMoney);
				
				AvaterManager.instance.UpdatePlayerInfo();
            }
			else
			{
				UI_MessageBox.instance.Show(null, "Error", www.text, MessageBoxType.OK);
            }
		}
		else
		{
			UI_MessageBox.instance.Show(null, "Error", www.error, MessageBoxType.OK);
        }

		return 0;
	}
	
	/// <summary>
	/// Marks the local player as folded and inactive, with no cards and a score of -1, and passes
	/// -2 as the bet to GoToNextDecision.
	/// </summary>
	public void onFold()
	{
		PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, new string[]
		{
			PhotonEnums.Player.Active,
			PhotonEnums.Player.NextRoundIn,
			PhotonEnums.Player.Folded,
			PhotonEnums.Player.NumCards,
			PhotonEnums.Player.Scores
		}, new object[]
		{
			false,
			false,
			true,
			0,
			-1
		});
		StartCoroutine(PhotonShowManager.instance.GoToNextDecision(-2, PhotonNetwork.player, 0.5f));
		AvaterManager.instance.ShowAvaterFold();		
		Hide();

		int nRankPoints = PR_Utility.ParseInt(GlobalVariables.Player.custom_data, "rank_points");
		// Rank points are lowered by 1 only while they are above 20.
		if (nRankPoints > 20)
		{
			PR_Player.AddCustomDataField("rank_points", -1);
        }
	}

	/// <summary>
	/// Applies the same fold to a given player without changing rank points.
	/// </summary>
	public void onFold(PhotonPlayer player)
	{
		PhotonUtility.SetPlayerPropertiesArray(player, new string[]
		{
			PhotonEnums.Player.Active,
			PhotonEnums.Player.NextRoundIn,
			PhotonEnums.Player.Folded,
			PhotonEnums.Player.NumCards,
			PhotonEnums.Player.Scores
		}, new object[]
		{
			false,
			false,
			true,
			0,
			-1
		});
		StartCoroutine(PhotonShowManager.instance.GoToNextDecision(-2, player, 0.5f));
		AvaterManager.instance.ShowAvaterFold();
		Hide();
	}

	void OnApplicationPause(bool paused)
	{
		if (paused) // The client will return paused to apps when he or she exits the app via the Home button
		{
			bApplicationPaused = true;

			// When paused while master client, this calls SetMasterClient for every other player
			// in turn.
			if (PhotonNetwork.isMasterClient)
			{
				foreach (PhotonPlayer player in PhotonNetwork.playerList)
				{
					if (PhotonNetwork.player.UserId != player.UserId)
					{
						PhotonNetwork.SetMasterClient(player);
					}
				}
			}
		}
		else //return when the client goes back to the game
		{
			bApplicationPaused = false;
		}
	}
	/// <summary>
	/// Leaves the room only while the app is paused and a room is joined.
	/// </summary>
	void LeaveRoom()
	{
		if (bApplicationPaused && PhotonNetwork.room != null)
		{
			PhotonNetwork.LeaveRoom();
		}
	}
}
