/*
 * Runs the bank-style card rounds for Shan Koe Mee, Koe Mee and Blackjack (twenty-one) over
 * Photon, with one player holding the bank as dealer. The round passes through the inherited
 * coroutines here: dealing, each player's turn, early end, surrender, disconnects, caught hands
 * and round end. All of them share state through Photon room and player custom properties, such as
 * CurDealer, CurCardIndex, BankMoney, warning counters, and each player's Cards, Scores and
 * Multiple. Settling money, drawing for absent players and changing dealer run only on the dealer
 * or master client. Every client updates its own display and its own player properties.
 */
using ExitGames.Client.Photon;
using AldaRex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PhotonShanKoeMeeManager : PhotonCardgameManager
{
    public PhotonShanKoeMeeManager()
    {
    }

    /// <summary>
    /// Cached scene instance that the instance getter fills lazily and OnApplicationQuit clears.
    /// </summary>
    private static PhotonShanKoeMeeManager s_Instance = null;

    public static PhotonShanKoeMeeManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                // The scene is searched only while the cache is empty. If none is found, it logs
                // and returns null, so callers must cope with a null result.
                s_Instance = FindObjectOfType(typeof(PhotonShanKoeMeeManager)) as PhotonShanKoeMeeManager;

                if (s_Instance == null)
                    Debug.Log("Could not locate an PhotonShanKoeMeeManager object. \n You have to have exactly one PhotonShanKoeMeeManager in the scene.");
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        // release reference on exit
        s_Instance = null;
    }

    protected override void AssignAvater()
    {
        // Set before the base call so that the base avatar setup sees this game's type.
        game_type = "shan_koe_mee";
        base.AssignAvater();
    }

	protected override IEnumerator DistributeCards()
	{
		// The order here is: hide the bet box, clear the stored hands, then after one second
		// publish in one batch that dealing has begun, resetting the banker card index and the
		// first caller.
		Box_CardBet.instance.Hide();
		ResetIdleTime();
		storedCards.Clear();
		yield return new WaitForSeconds(1f);
		PhotonUtility.SetRoomPropertiesArray(new string[3]
		{
			PhotonEnums.Room.IsDistributingCards,
			PhotonEnums.Room.BankerCardIndex,
			PhotonEnums.Room.FirstCallPlayer
		}, new object[3]
		{
			true,
			0,
			string.Empty
		});
		// Cards are dealt from the start of the deck on every round. If no dealer has been
		// recorded yet, the master client takes that role.
		curCardIndex = 0;
		if (curDealer == null)
		{
			curDealer = PhotonNetwork.masterClient;
		}
		// Every client computes the same seat order. Only the dealer publishes it as Indexes, and
		// GoToNextPlayerTurn later reads it back.
		int[] nextPlayerIndexes = GetNextPlayerIndexes();
		if (IsDealer())
		{
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.Indexes, nextPlayerIndexes);
			// Only the dealer shuffles and pushes the deck, so all clients draw from one shared
			// card list.
			cardsWthType = Shuffle();
			SyncCardsWithServer();
			// Maps each dealt player's UserId to a comma-joined card string. It is sent as JSON
			// both in the RPC and in the FirstTimeCards room property.
			System.Collections.Hashtable usedCardsTable = new System.Collections.Hashtable();
			Debug.Log("Dealer Distributing Cards");
			foreach (int slotIndex in nextPlayerIndexes)
			{
				PhotonPlayer player = PhotonUtility.GetPhotonPlayerFromSlotIndex(slotIndex);
				if (player != null)
				{
					bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
					bool bNextRoundIn = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.NextRoundIn);
					int numCards = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.NumCards);
					// Only players who are active and opted into the next round are dealt. A
					// player who already holds enough cards is skipped, so a repeated deal does
					// not add cards.
					if (bActive && bNextRoundIn)
					{
						// Koe Mee deals three cards and the other types deal two. With three Shan
						// Koe Mee players, the hands take deck cards 0–1, 2–3 and 4–5, leaving
						// curCardIndex at 6.
						int reqNumCards = 2;
						if (GlobalVariables.gameType == GameType.KoeMee)
						{
							reqNumCards = 3;
						}
						if (numCards < reqNumCards)
						{
							string strCards = cardsWthType[curCardIndex] + "," + cardsWthType[curCardIndex + 1];
							if (reqNumCards == 3)
							{
								strCards = strCards + "," + cardsWthType[curCardIndex + 2];
							}
							usedCardsTable[player.UserId] = strCards;
							storedCards[player.UserId] = strCards;
							curCardIndex += reqNumCards;
						}
					}
				}
			}
			// Every client receives the same dealt hands at once. The room property below keeps
			// the hands for clients that read them later.
			photonView.RPC(PhotonEnums.RPC.CardReceivedRPC, PhotonTargets.All, AldaRex.PR_Extensions.toJson(usedCardsTable), nextPlayerIndexes);
			PhotonUtility.SetRoomPropertiesArray(new string[2]
			{
				PhotonEnums.Room.FirstTimeCards,
				PhotonEnums.Room.CurCardIndex
			}, new object[2]
			{
				AldaRex.PR_Extensions.toJson(usedCardsTable),
				curCardIndex
			});
			yield return new WaitForSeconds(1f);
			// Republishes the index after the wait. If the deck property is still empty, the deck
			// is pushed again.
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurCardIndex, curCardIndex);
			if (PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.Cards) == string.Empty)
			{
				SyncCardsWithServer();
			}
			// This pause gives clients time to show the dealt cards before early scores are read
			// from them.
			yield return new WaitForSeconds(4f);
			int[] earlyScores = new int[MaxSlots];
			PhotonPlayer[] earlyPlayers = new PhotonPlayer[MaxSlots];
			List<PhotonPlayer> winnerList = new List<PhotonPlayer>();
			List<string> winnerIDList = new List<string>();
			// Fills one score and one player per seat. Seats without a player keep a null entry,
			// and the loop below skips those.
			AvaterCardManager.instance.CalculateEarlyScores(GameType.ShanKoeMee, ref earlyScores, ref earlyPlayers);
			int index = 0;
			foreach (int score in earlyScores)
			{
				// A Shan Koe Mee hand of 8 or 9 wins at once. In Blackjack, the early-win scores
				// are 98 or 99. Koe Mee collects no early winners here.
				if (GlobalVariables.gameType == GameType.ShanKoeMee)
				{
					if ((score == 8 || score == 9) && earlyPlayers[index] != null)
					{
						winnerList.Add(earlyPlayers[index]);
						winnerIDList.Add(earlyPlayers[index].UserId);
					}
				}
				else if (GlobalVariables.gameType != GameType.KoeMee && GlobalVariables.gameType == GameType.Blackjack && (score == 98 || score == 99) && earlyPlayers[index] != null)
				{
					winnerList.Add(earlyPlayers[index]);
					winnerIDList.Add(earlyPlayers[index].UserId);
				}
				index++;
			}
			yield return new WaitForSeconds(0.5f);
			// When the dealer's own hand is an early winner, no winners are announced. The round
			// finishes after five seconds.
			if (winnerIDList.Contains(PhotonNetwork.player.UserId))
			{
				yield return new WaitForSeconds(5f);
				MakeGameRoundFinished();
				yield break;
			}
			// Other early winners are announced to all clients and then given five seconds. If at
			// most one player is left for the round, it ends here: an empty or negative bank
			// changes dealer, and any other bank finishes the round.
			if (winnerIDList.Count > 0)
			{
				string[] winnerIDs = winnerIDList.ToArray();
				photonView.RPC(PhotonEnums.RPC.EarlyWinnersRPC, PhotonTargets.All, PhotonNetwork.player, winnerIDs);
				yield return new WaitForSeconds(5f);
				int numNextRoundPlayers = GetNumNextRoundPlayers();
				Debug.Log("Next Round Players left : " + numNextRoundPlayers);
				if (numNextRoundPlayers <= 1)
				{
					yield return new WaitForSeconds(3f);
					int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
					if (bankMoney <= 0)
					{
						PhotonNetworkManager.instance.ChangeDealer();
					}
					else
					{
						Debug.Log("Calling GameRoundFinishedRPC to trigger Round End Behaviour");
						MakeGameRoundFinished();
					}
					yield break;
				}
			}
		}
		// From here, the code runs on every client that reaches it, whether or not that client is
		// the dealer. It takes the stored turn index and moves it to the first active seat in the
		// published order.
		int curplayerIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurPlayerIndex);
		PhotonPlayer nextPlayer = null;

		GetNextActivePlayerIndex(ref curplayerIndex, nextPlayerIndexes, out nextPlayer);

		if (nextPlayer != null)
		{
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurPlayer, nextPlayer.UserId);
			if (GlobalVariables.bShowPhotonDebug)
			{
				Debug.Log("Setting current player! " + nextPlayer.UserId);
				Debug.Log("Calling StartTimerRPC " + curplayerIndex);
				Debug.Log("Calling ShowCardDecisionRPC " + curplayerIndex);
			}
			// The timer and the decision prompt go to all clients, naming the player whose turn it
			// is.
			photonView.RPC(PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, nextPlayer);
			photonView.RPC(PhotonEnums.RPC.ShowCardDecisionRPC, PhotonTargets.All, nextPlayer);
		}
		else
		{
			Debug.Log("Photon player doesn't exist in slot index of : " + curplayerIndex);
		}
		// Pushes the card index and the deck again, refreshes the bank display, and starts syncing
		// the first-time cards held in the room property.
		yield return new WaitForSeconds(0.5f);
		PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurCardIndex, curCardIndex);
		if (PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.Cards) == string.Empty)
		{
			SyncCardsWithServer();
		}
		UpdateBankMoney();
		StartCoroutine(PhotonCardgameManager.instance.SyncFirstTimeCards());
	}

	/// <summary>
	/// Settles the round against the dealer, checks the bank warnings, and then either hands the
	/// bank on or restarts. It runs on every client, but only the master client moves money.
	/// </summary>
	protected override IEnumerator RoundEndBehavior()
	{
		Debug.Log("RoundEndBehavior");
		ResetIdleTime();
		// The reset is scheduled before the guard. Because of that, a repeated call still
		// schedules another reset, and the flag clears within 20 seconds even if this coroutine
		// stops early.
		Invoke("ResetRoundEndBehaviour", 20f);
		if (bRoundEndBehaviourStarting)
		{
			yield break;
		}
		bRoundEndBehaviourStarting = true;
		earlyCardsAssigned = false;
		Box_CatchDraw.instance.Hide();
		// A player who sat out only clears their own hand. The master client continues anyway
		// because it still has to settle the others.
		bool bActive = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Active);
		if (!bActive)
		{
			Debug.Log("Player is not active and resetting properties for next round");
			ResetPlayerProperties();
			if (!PhotonNetwork.isMasterClient)
			{
				yield break;
			}
		}
		if (!bFolded)
		{
			AvaterCardManager.instance.ShowAllCardPoints();
		}
		yield return new WaitForSeconds(3f);
		string dealerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);
		PhotonPlayer dealer = PhotonUtility.GetPhotonPlayerFromID(dealerID);
		string finalScoresString = GetFinalScoresString();
		AvaterManager.instance.ShowAvaterFinalScores(finalScoresString);
		Box_MyAvater.instance.ShowFinalScores(finalScoresString);
		yield return new WaitForSeconds(1f);
		bool isDealer = IsDealer();
		if (isDealer)
		{
			AvaterManager.instance.ShowDealerStatus();
		}
		yield return new WaitForSeconds(3f);
		if (isDealer)
		{
			// The dealer settles disconnected players in a separate coroutine while this one goes
			// on with the visible settlement.
			StartCoroutine(AutoPlayForDisconnectedBehaviour());
		}
		// a dealer who left the table has given the bets back: nothing to settle against
		if (PhotonNetwork.isMasterClient && dealer != null)
		{
			// Collects every active player other than the dealer. They are sorted by score, so
			// payouts play out from the highest hand down.
			List<PhotonPlayer> players = new List<PhotonPlayer>();
			foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
			{
				bool playerActive = PhotonUtility.GetPlayerProperties<bool>(photonPlayer, PhotonEnums.Player.Active);
				if (dealer.UserId != photonPlayer.UserId && playerActive)
				{
					players.Add(photonPlayer);
				}
			}
			players.Sort(new SortByScoreHelper());
			Debug.Log("Masterclient checking winning money for each players sorted by highest scores");
			// Each settlement's effect starts one second after the previous one, at 0.5, 1.5, 2.5
			// seconds and so on, while the loop itself waits only half a second per player.
			float delay = 0.5f;
			foreach (PhotonPlayer player in players)
			{
				bool playerActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
				if (playerActive)
				{
					Debug.Log("Now Preparing to calculate whether won or lost");
					bool bDraw = false;
					bool bWon = CalculateWinLost(dealer, player, out bDraw);
					AddWinningMoneyBankGame(player, dealer, bWon, bDraw, delay);
					delay += 1f;
					yield return new WaitForSeconds(0.5f);
				}
			}
			yield return new WaitForSeconds(2f);
			bool bDealerFinished = false;
			bool bWarningStarted = PhotonUtility.GetRoomProperties<bool>(PhotonEnums.Room.WarningStarted);
			// The warning check reads the locally held offlineBankMoney, not the BankMoney room
			// property.
			int bankMoney = offlineBankMoney;
			bool bWonBank = false;
			Debug.Log("Check warnings!");
			// The first round in which the bank reaches 30 times the minimum bet starts the
			// warnings. With a minimum bet of 100, that is a bank of 3000.
			if (!bWarningStarted)
			{
				if (bankMoney >= GlobalVariables.MinBetAmount * 10 * 3)
				{
					PhotonUtility.SetRoomProperties(PhotonEnums.Room.WarningStarted, true);
					photonView.RPC(PhotonEnums.RPC.WarningStartedRPC, PhotonTargets.All, dealer);
					yield return new WaitForSeconds(5f);
				}
			}
			else
			{
				// Once warnings have started, every later round adds one to the count. On the
				// third round the dealer is finished, and a bank still above zero counts as won.
				int warningCount = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.WarningCount);
				warningCount++;
				PhotonUtility.SetRoomProperties(PhotonEnums.Room.WarningCount, warningCount);
				if (warningCount >= 3)
				{
					bDealerFinished = true;
					if (bankMoney > 0)
					{
						bWonBank = true;
						yield return new WaitForSeconds(2f);
					}
				}
				else
				{
					photonView.RPC(PhotonEnums.RPC.WarningStartedRPC, PhotonTargets.All, dealer);
					yield return new WaitForSeconds(5f);
				}
			}
			// A bank that is empty or negative ends the dealer's turn whatever the warnings say.
			if (bankMoney <= 0)
			{
				Debug.Log("Dealer done and bank money is : " + bankMoney);
				bDealerFinished = true;
			}
            if (bDealerFinished)
			{
				Debug.Log("Dealer finished and now changing to a new dealer");
				// The next dealer is the player seated in the next slot after the current dealer,
				// recorded in CurDealer before ChangeDealerRPC is broadcast.
				int dealerSlotIndex = PhotonUtility.GetPlayerProperties<int>(dealer, PhotonEnums.Player.SlotIndex);
				int nextSlotIndex = GetNextSlotIndexFromIndex(dealerSlotIndex);
				PhotonPlayer nextDealer = GetPhotonPlayerFromSlot(nextSlotIndex);
				PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurDealer, nextDealer.UserId);
				photonView.RPC(PhotonEnums.RPC.ChangeDealerRPC, PhotonTargets.All, dealer, nextDealer,bWonBank);
			}
			else
			{
				// A dealer who keeps the bank starts a new round from the top of the deck.
				curCardIndex = 0;
				yield return new WaitForSeconds(0.5f);
				RestartGameRound();
			}
		}
		// Every client that did not leave early clears round and player properties. The guard flag
		// is cleared only after a further five seconds.
		yield return new WaitForSeconds(4f);
		ResetRoundProperties();
		AvaterManager.instance.HideBetMoney();
		ResetPlayerProperties();
		yield return new WaitForSeconds(5f);
		bRoundEndBehaviourStarting = false;
	}

	/// <summary>
	/// Ends the round for the local player alone. It shows the scores and the win or loss against
	/// the dealer, then hides the cards and refreshes the bank for everyone.
	/// </summary>
	protected override IEnumerator RoundEndBehaviorEarly()
	{
		ResetIdleTime();
		Debug.Log("Round end early behavior");
		Box_CatchDraw.instance.Hide();
		// The local player is marked inactive and finished before anything is shown, so other
		// clients' loops skip this player.
		PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, new string[2]
		{
			PhotonEnums.Player.Active,
			PhotonEnums.Player.Finished
		}, new object[2]
		{
			false,
			true
		});
		if (!bFolded)
		{
			AvaterCardManager.instance.ShowAllCardPoints();
		}
		yield return new WaitForSeconds(3f);
		earlyCardsAssigned = false;
		string dealerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);
		PhotonPlayer dealer = PhotonUtility.GetPhotonPlayerFromID(dealerID);
		string finalScoresString = GetFinalScoresString();
		AvaterManager.instance.ShowAvaterFinalScores(finalScoresString);
		yield return new WaitForSeconds(1f);
		ShowWinLostStatus(dealer);
		if (IsDealer())
		{
			AvaterManager.instance.ShowDealerStatus();
		}
		yield return new WaitForSeconds(2f);
		AvaterCardManager.instance.HideAllCards();
		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds(2f);
		// Asks every client to refresh the bank display before the totals animate to the room's
		// BankMoney.
		photonView.RPC(PhotonEnums.RPC.UpdateBankMoneyRPC, PhotonTargets.All);
		ResetRoundProperties();
		AvaterManager.instance.HideBetMoney();
		txtTotalBet.AnimateValue(PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney));
	}

	/// <summary>
	/// Shows the dealer status or a fold on the local avatar. The master client then moves the
	/// surrendered player's current bet into the bank.
	/// </summary>
	protected override IEnumerator SurrenderBehavior(PhotonPlayer surrenderedPlayer)
	{
		if (IsDealer())
		{
			AvaterManager.instance.ShowDealerStatus();
		}
		else
		{
			AvaterManager.instance.ShowAvaterFold();
		}
		yield return new WaitForSeconds(1f);
		if (PhotonNetwork.isMasterClient)
		{
			ResetRoundProperties();
			int betMoney = PhotonUtility.GetPlayerProperties<int>(surrenderedPlayer, PhotonEnums.Player.CurBetMoney);
			AddBankMoney(betMoney);
		}
		yield return new WaitForSeconds(2f);
		photonView.RPC(PhotonEnums.RPC.UpdateBankMoneyRPC, PhotonTargets.All);
		ResetPlayerProperties();
	}

	/// <summary>
	/// Runs only on the dealer. It first completes the dealer's own hand, then settles each
	/// disconnected player one second apart, charging or paying the bank.
	/// </summary>
	private IEnumerator AutoPlayForDisconnectedBehaviour()
	{
		if (!IsDealer())
		{
			yield break;
		}
		float delayTime = 1f;
		int dealerPlayerScores = 0;
		int dealerNumCards = 0;
		int dealerPlayerMultiple = 0;
		string dealerPlayerID = string.Empty;
		string dealerCards = string.Empty;
		// The dealer draws a third card when they hold 3 points or fewer with fewer than three
		// cards, taking the card at the shared CurCardIndex. Any failure here is logged, and
		// settlement goes on with the values read so far.
		PhotonPlayer dealerPlayer = PhotonNetworkManager.instance.GetDealerPlayer();
		try
		{
			dealerPlayerScores = PhotonUtility.GetPlayerProperties<int>(dealerPlayer, PhotonEnums.Player.Scores);
			dealerPlayerID = PhotonUtility.GetPlayerProperties<string>(dealerPlayer, PhotonEnums.Player.PlayerID);
			dealerCards = PhotonUtility.GetPlayerProperties<string>(dealerPlayer, PhotonEnums.Player.Cards);
			dealerNumCards = PhotonUtility.GetPlayerProperties<int>(dealerPlayer, PhotonEnums.Player.NumCards);
			dealerPlayerMultiple = PhotonUtility.GetPlayerProperties<int>(dealerPlayer, PhotonEnums.Player.Multiple);
			if (dealerPlayerScores <= 3 && dealerNumCards < 3)
			{
				Debug.Log("Dealer requirement not fulfill and preparing to draw!");
				int cardIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurCardIndex);
				string strCards = cardsWthType[cardIndex].ToString();
				string newDealerCards = dealerCards + "," + strCards;
				// The multiple and score are computed on the hand including the new card, then
				// written together, along with a card count of 3.
				int multiple = CalculateMultiplePoints(newDealerCards);
				int scores = AvaterCardManager.instance.CalculateShanKoeMeeScores(newDealerCards);
				Debug.Log("Drawing a new card for the dealer : " + strCards);
				Debug.Log("Dealer New Scores : " + scores);
				PhotonUtility.SetPlayerPropertiesArray(dealerPlayer, new string[4]
				{
					PhotonEnums.Player.Cards,
					PhotonEnums.Player.NumCards,
					PhotonEnums.Player.Scores,
					PhotonEnums.Player.Multiple
				}, new object[4]
				{
					newDealerCards,
					3,
					scores,
					multiple
				});
				// The new multiple is kept locally, so losing settlements below use the dealer's
				// three-card multiple.
				dealerPlayerMultiple = multiple;
				cardIndex++;
				PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurCardIndex, cardIndex);
				delayTime += 0.5f;
				Debug.Log("Dealer drawing card completed");
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
		}
		yield return new WaitForSeconds(delayTime);
		// The loop works on a copy because each pass removes its player from disconnectedPlayers,
		// which would break a foreach over that list.
		List<PhotonPlayer> myDisconnectedPlayers = new List<PhotonPlayer>();
		foreach (PhotonPlayer disconnectedPlayer in this.disconnectedPlayers)
		{
			myDisconnectedPlayers.Add(disconnectedPlayer);
		}
		// The dealer's cards are read again so the game events record the hand after any draw.
		string strNewDealerCards = PhotonUtility.GetPlayerProperties<string>(dealerPlayer, PhotonEnums.Player.Cards);
		foreach (PhotonPlayer myDisconnectedPlayer in myDisconnectedPlayers)
		{
			try
			{
				int betMoney = PhotonUtility.GetPlayerProperties<int>(myDisconnectedPlayer, PhotonEnums.Player.CurBetMoney);
				string playerID = PhotonUtility.GetPlayerProperties<string>(myDisconnectedPlayer, PhotonEnums.Player.PlayerID);
				string playerCards = PhotonUtility.GetPlayerProperties<string>(myDisconnectedPlayer, PhotonEnums.Player.Cards);
				int myDisconnectedPlayerMulitple = PhotonUtility.GetPlayerProperties<int>(myDisconnectedPlayer, PhotonEnums.Player.Multiple);
				Debug.Log("Disconnected Player BetMoney : " + betMoney);
				bool bDraw = false;
				bool bWon = CalculateWinLost(dealerPlayer, myDisconnectedPlayer, out bDraw);
				// The payout includes the stake. A bet of 100 with multiple 1 gives 200, and the
				// commission fee is taken from that 200.
				int wonAmount = betMoney * (myDisconnectedPlayerMulitple + 1);
                float fee = wonAmount * GlobalVariables.commision;
                GlobalVariables.finalCommision = (int)fee;
					
				int wonGemsAmount = wonAmount;

				// Only one currency is paid. In coin rooms the gem amount is zeroed, and otherwise
				// the credit amount is.
				if (GlobalVariables.bIsCoins)
					wonGemsAmount = 0;
				else
					wonAmount = 0;

				if (bWon)
				{
					Debug.Log("Disconnected Player won and adding credits");
					int playerCreditDifference = wonAmount;
					int playerGemsDifference = wonGemsAmount;

					// The profit is capped by the bank. With a bank of 50, a bet of 100 and a
					// payout of 200, the 100 profit exceeds 50, so the player receives 50 + 100 =
					// 150.
					if (offlineBankMoney < (wonAmount - betMoney))
					{
						playerCreditDifference = offlineBankMoney + betMoney;
					}
					if (offlineBankMoney < (wonGemsAmount - betMoney))
					{
						playerGemsDifference = offlineBankMoney + betMoney;
					}
					if (GlobalVariables.bIsCoins)
					{
						PR_PlayerBase.AddCreditsForPlayer(playerID, playerCreditDifference - GlobalVariables.finalCommision, "disconnected_round", "won", GlobalVariables.gameType.ToString());
					}

					else
					{
						PR_PlayerBase.AddGemsForPlayer(playerID, playerGemsDifference - GlobalVariables.finalCommision, "disconnected_round", "won", GlobalVariables.gameType.ToString());
					}

                // While a room ID is known, this player is marked refunded for that room.
                if (PR_Profile.CurRoomID != string.Empty)
                    {
                        PR_MultiplayerRoom.MarkAsRefunded(PR_Profile.CurRoomID, playerID);
                    }
					
					// The bank is charged the payout minus the returned stake, using the uncapped
					// amount computed above.
					if (GlobalVariables.bIsCoins)
						SendAddBankMoneyRPC(-wonAmount+betMoney);
					else
						SendAddBankMoneyRPC(-wonGemsAmount+betMoney);

					Debug.Log("Disconnected Player won the round while disconnected and adding game event");

					wonAmount -= betMoney;

					if (GlobalVariables.bIsCoins)
					{
						PR_GameEvent.AddGameEvent(GlobalVariables.gameType.ToString(), dealerPlayerID, strNewDealerCards, string.Empty, playerID, playerCards, string.Empty, playerCreditDifference - betMoney);
					}
					else
					{
						PR_GameEvent.AddGameEvent(GlobalVariables.gameType.ToString(), dealerPlayerID, strNewDealerCards, string.Empty, playerID, playerCards, string.Empty, 0, playerGemsDifference - betMoney);
					}
				}
				else
				{
					int lostAmount = betMoney;
					// When the dealer's multiple is above 1, the player pays the extra stakes. A
					// bet of 100 against a multiple of 3 takes 200 more, and the bank gains 300 in
					// total.
					if (dealerPlayerMultiple > 1)
					{
						betMoney *= dealerPlayerMultiple - 1;
						lostAmount += betMoney;
					
						if (GlobalVariables.bIsCoins){
							PR_PlayerBase.AddCreditsForPlayer(playerID, -betMoney, "disconnected_round", "won", GlobalVariables.gameType.ToString());

						}
						else
						{
							PR_PlayerBase.AddGemsForPlayer(playerID, -betMoney, "disconnected_round", "won", GlobalVariables.gameType.ToString());
						}
					}
						SendAddBankMoneyRPC(lostAmount);
					Debug.Log("Disconnected player lost the round and Adding game event for him");
					if (GlobalVariables.bIsCoins)
					{
						PR_GameEvent.AddGameEvent(GlobalVariables.gameType.ToString(), dealerPlayerID, strNewDealerCards, string.Empty, playerID, playerCards, string.Empty, -lostAmount);
					}
					else
					{
						PR_GameEvent.AddGameEvent(GlobalVariables.gameType.ToString(), dealerPlayerID, strNewDealerCards, string.Empty, playerID, playerCards, string.Empty, 0, -lostAmount);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.Log(ex.Message);
			}
			// settled once: the next round does not settle it again
			this.disconnectedPlayers.Remove(myDisconnectedPlayer);
			// Only this player's properties are reset, and the one-second pause spaces out the
			// settlements.
			ResetPlayerProperties(myDisconnectedPlayer);
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Picks the win rule by game type. Koe Mee shares the Shan Koe Mee rule, and only Blackjack
	/// can report a draw. Any other type returns a loss with no draw.
	/// </summary>
	private bool CalculateWinLost(PhotonPlayer dealer, PhotonPlayer player, out bool bDraw)
	{
		bool bWon = false;
		bDraw = false;
		switch (GlobalVariables.gameType)
		{
			case GameType.ShanKoeMee:
				bWon = AvaterCardManager.instance.IsPlayerWonForShanKoeMee(dealer, player);
				break;
			case GameType.Blackjack:
				bWon = AvaterCardManager.instance.IsPlayerWonForTwentyOne(dealer, player, out bDraw);
				break;
			case GameType.KoeMee:
				bWon = AvaterCardManager.instance.IsPlayerWonForShanKoeMee(dealer, player);
				break;
		}
		return bWon;
	}

	public int CalculateScoresFromCards(List<Card> cards)
	{
		int scores = 0;
		int numCards = 0;
		string strCardTypes = string.Empty;
		string strCardPoints = string.Empty;
		foreach (Card card in cards)
		{
			// Only cards whose game objects are active count toward the score and card count.
			if (card.gameObject.activeSelf)
			{
				scores += card.points;
				numCards++;
				strCardTypes = strCardTypes + card.cardType + ",";
				strCardPoints = strCardPoints + card.points.ToString() + ",";
			}
		}
		// A hand of fewer than three active cards scores 0.
		if (numCards < 3)
		{
			return 0;
		}
		// Reduces the sum to its last digit for sums under 60. For example, 27 becomes 7, 34
		// becomes 4, and 55 becomes 25 and then 5.
		if (scores >= 30)
		{
			scores -= 30;
		}
		if (scores >= 20)
		{
			scores -= 20;
		}
		else if (scores >= 10)
		{
			scores -= 10;
		}
		return scores;
	}

	/// <summary>
	/// Parses a comma-joined card string into card briefs and asks the card manager for the hand's
	/// multiple.
	/// </summary>
	public int CalculateMultiplePoints(string strCardInfos)
	{
		List<CardBrief> cards = new List<CardBrief>();
		foreach (string strCardInfo in strCardInfos.Split(','))
		{
			string[] split = strCardInfo.Split('_');
			// Entries without an underscore are skipped. An empty segment, such as the first one
			// in "," + card when the hand was empty, adds no card.
			if (split.Length > 1)
			{
				int pointSize = -1;
				CardType cardType = CardsManager.instance.GetCardTypeAndPoints(strCardInfo, out pointSize);
				cards.Add(new CardBrief(cardType, pointSize));
			}
		}
		return AvaterCardManager.instance.CalculateMultiplePoints(cards);
	}

	/// <summary>
	/// Settles a caught hand for the local player. It shows the points and final scores, then the
	/// win or loss display for the game type, then pays or charges immediately with no delay.
	/// </summary>
	protected override IEnumerator CallThreeCardsBehaviors(PhotonPlayer dealer)
	{
		Debug.Log("CallThreeCardsBehaviors");
		ResetIdleTime();
		AvaterCardManager.instance.ShowAllCardPoints();
        yield return new WaitForSeconds(2f);
        string finalScoresString = GetFinalScoresString();
		AvaterManager.instance.ShowAvaterFinalScores(finalScoresString);
		yield return new WaitForSeconds(1f);
		if (GlobalVariables.gameType == GameType.ShanKoeMee || GlobalVariables.gameType == GameType.KoeMee)
		{
			AvaterManager.instance.CalculateWinLostShanKoeMee(dealer);
		}
		else
		{
			AvaterManager.instance.CalculateWinLostBlackJack(dealer);
		}
		// a caught hand is settled now: it leaves the round before its end
		bool bDraw = false;
		bool bWon = CalculateWinLost(dealer, PhotonNetwork.player, out bDraw);
		AddWinningMoneyBankGame(PhotonNetwork.player, dealer, bWon, bDraw, 0f);
		yield return new WaitForSeconds(1f);
		// Clears the hand and takes the player out of this round and the next. Unlike
		// ResetPlayerProperties, it sets Active to false.
		PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, new string[5]
		{
			PhotonEnums.Player.NumCards,
			PhotonEnums.Player.NextRoundIn,
			PhotonEnums.Player.Active,
			PhotonEnums.Player.Cards,
			PhotonEnums.Player.Scores
		}, new object[5]
		{
			0,
			false,
			false,
			string.Empty,
			0
		});
		AvaterManager.instance.HideBetMoney();
	}

	/// <summary>
	/// Handles a player who left during a round. The master client refunds a departing dealer's
	/// bank. The dealer finishes the absent player's hand and queues it for settlement. Then the
	/// base handling runs, and the turn moves on if it was theirs.
	/// </summary>
	protected override IEnumerator DisconnectedPlayerBehavior(PhotonPlayer disconnectedPlayer)
	{
        // The active count is taken before any changes here. It decides below whether settlement
        // runs now or waits for round end.
        int numPlayers = GetNumActivePlayers();
		string dealerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);

		if (PhotonNetwork.isMasterClient)
		{
			string playerID = PhotonUtility.GetPlayerProperties<string>(disconnectedPlayer, PhotonEnums.Player.PlayerID);
			int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
			// The refund is clamped to between 0 and ten minimum bets. With a minimum bet of 100,
			// a bank of 1500 refunds 1000 and a negative bank refunds 0.
			bankMoney = Mathf.Clamp(bankMoney, 0, GlobalVariables.MinBetAmount * 10);
			if (PhotonNetwork.player != null && disconnectedPlayer.UserId == PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer))
			{
				if (GlobalVariables.bIsCoins)
				{
					PR_PlayerBase.AddCreditsForPlayer(playerID, bankMoney, "refund_credits", "banker", GlobalVariables.gameType.ToString());
				}
				else
				{
					PR_PlayerBase.AddGemsForPlayer(playerID, bankMoney,"refund_gems", "banker", GlobalVariables.gameType.ToString());
				}
				// the bank is back with its dealer: his client's check at the main menu gives it no second time
				PR_MultiplayerRoom.MarkAsRefunded(PhotonNetwork.room.Name, playerID);
			}
			// When the local player is the recorded dealer, ChangeMasterClient is called with that
			// dealer's ID.
			if (dealerID == PhotonNetwork.player.UserId)
			{
				ChangeMasterClient(dealerID);
			}
		}
		if (IsDealer())
		{
			// A disconnected dealer is never queued, because AutoPlayForDisconnectedBehaviour
			// settles players against the dealer.
			if (disconnectedPlayer.UserId != dealerID)
			{
				Debug.Log("Added disconnected player : " + disconnectedPlayer.UserId);
				disconnectedPlayers.Add(disconnectedPlayer);
			}
			int disconnectedPlayerScores = PhotonUtility.GetPlayerProperties<int>(disconnectedPlayer, PhotonEnums.Player.Scores);
			int disconnectedPlayerBetMoney = PhotonUtility.GetPlayerProperties<int>(disconnectedPlayer, PhotonEnums.Player.CurBetMoney);
			int disconnectedPlayerNumCards = PhotonUtility.GetPlayerProperties<int>(disconnectedPlayer, PhotonEnums.Player.NumCards);
			// Uses the same third-card rule as the dealer: 3 points or fewer with fewer than three
			// cards. Drawing happens only while the shared deck still has a card at CurCardIndex.
			if (disconnectedPlayerScores <= 3 && disconnectedPlayerNumCards < 3)
			{
				int cardIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurCardIndex);
				if (cardIndex < cardsWthType.Count)
				{
					string strCards = cardsWthType[cardIndex].ToString();
					string newCards = PhotonUtility.GetPlayerProperties<string>(disconnectedPlayer, PhotonEnums.Player.Cards) + "," + strCards;
					int newMultiplePoints = CalculateMultiplePoints(newCards);
					int newScores = AvaterCardManager.instance.CalculateShanKoeMeeScores(newCards);
					Debug.Log("Drawing a new card for the player " + strCards + " and new multiple points " + newMultiplePoints);
					Debug.Log("Player new scores " + newScores);
					PhotonUtility.SetPlayerPropertiesArray(disconnectedPlayer, new string[4]
					{
						PhotonEnums.Player.Cards,
						PhotonEnums.Player.NumCards,
						PhotonEnums.Player.Scores,
						PhotonEnums.Player.Multiple
					}, new object[4]
					{
						newCards,
						3,
						newScores,
						newMultiplePoints
					});
					cardIndex++;
					PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurCardIndex, cardIndex);
					Debug.Log("Drawing card completed");
					yield return new WaitForSeconds(1f);
				}
			}
			// With at most one active player left, no round end will arrive to settle the queue,
			// so it is settled here.
			if (numPlayers <= 1)
			{
				StartCoroutine(AutoPlayForDisconnectedBehaviour());
			}
		}
		StartCoroutine(base.DisconnectedPlayerBehavior(disconnectedPlayer));
		yield return new WaitForSeconds(1f);
		// If the absent player held the turn, the turn passes to the next player after a
		// one-second wait.
		string curPlayerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurPlayer);
		if (disconnectedPlayer.UserId == curPlayerID)
		{
			GoToNextPlayerTurn();
		}
		yield break;
	}

	[PunRPC]
	protected override void GameStartedRPC(PhotonPlayer dealer)
	{
		ResetIdleTime();
		AvaterManager.instance.HideBetMoney();
		// The master client waits for more players when fewer than two are in the room, and no
		// client starts a round it cannot play.
		if (PhotonNetwork.isMasterClient && PhotonNetwork.playerList.Length < 2)
		{
			CheckPlayersDelay();
			return;
		}
		if (!CanPlayNextRound())
		{
			return;
		}
		Box_CatchDraw.instance.Hide();
		Box_WaitingNextRound.instance.Hide();
		int playerCreditsLeft = PlayerUtility.GetPlayerCreditsLeft();
		// Marks the local player as in this round and the next, and publishes their remaining
		// credits as a long.
		PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, new string[3]
		{
			PhotonEnums.Player.Active,
			PhotonEnums.Player.NextRoundIn,
			PhotonEnums.Player.Money
		}, new object[3]
		{
			true,
			true,
			(long)playerCreditsLeft
		});
		PR_Events.FirePlayerRefreshEvent(true);
		// Only the master client broadcasts the bet prompt, so it appears once for the round.
		if (PhotonNetwork.isMasterClient)
		{
			photonView.RPC(PhotonEnums.RPC.ShowCardBetRPC, PhotonTargets.All, dealer);
		}
	}

	private string GetFinalScoresString()
	{
		string strFinalScores;
		// Koe Mee uses Shan Koe Mee scoring, and every other type uses Blackjack scoring.
		if (GlobalVariables.gameType == GameType.ShanKoeMee || GlobalVariables.gameType == GameType.KoeMee)
		{
			strFinalScores = AvaterCardManager.instance.GetFinalScoresString(GameType.ShanKoeMee, true);
		}
		else
		{
			strFinalScores = AvaterCardManager.instance.GetFinalScoresString(GameType.Blackjack, true);
		}
		return strFinalScores;
	}

	protected override void ResetPlayerProperties()
	{
		// Clears the local hand and opts out of the next round, but keeps the player active. The
		// totals display is then animated to the room's bank.
		PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, new string[5]
		{
			PhotonEnums.Player.NumCards,
			PhotonEnums.Player.NextRoundIn,
			PhotonEnums.Player.Active,
			PhotonEnums.Player.Cards,
			PhotonEnums.Player.Scores
		}, new object[5]
		{
			0,
			false,
			true,
			string.Empty,
			0
		});
		txtTotalBet.AnimateValue(PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney));
	}

	public override void GoToNextPlayerTurn()
	{
		if (GlobalVariables.bShowPhotonDebug)
		{
			Debug.Log("Going to next player's turn");
		}
		// Reads the seat order published during dealing and advances the turn from the stored
		// index plus one. GetNextActivePlayerIndex may move the index further through its ref
		// argument.
		int[] indexes = PhotonUtility.GetRoomProperties<int[]>(PhotonEnums.Room.Indexes);
		string dealerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);
		int curPlayerIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurPlayerIndex);
		curPlayerIndex++;
		PhotonPlayer nextPlayer = null;
		int playerIndex = GetNextActivePlayerIndex(ref curPlayerIndex, indexes, out nextPlayer);

		// When no further active player is found, the round ends.
		if (nextPlayer != null)
		{
			Debug.Log("Setting Current Player : " + nextPlayer.UserId);
			Debug.Log("Calling StartTimerRPC " + playerIndex);
			Debug.Log("Calling ShowCardDecisionRPC " + playerIndex);
			PhotonUtility.SetRoomPropertiesArray(new string[2]
			{
				PhotonEnums.Room.CurPlayerIndex,
				PhotonEnums.Room.CurPlayer
			}, new object[2]
			{
				curPlayerIndex,
				nextPlayer.UserId
			});
			StartCoroutine(SetNextPlayerProperties(curPlayerIndex, nextPlayer.UserId));
			// the turn is recorded before it is handed on: the master's own hand of 8 or 9 checks at once, and
			// the next turn goes on from this one
			photonView.RPC(PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, nextPlayer);
			photonView.RPC(PhotonEnums.RPC.ShowCardDecisionRPC, PhotonTargets.All, nextPlayer);
		}
		else
		{
			Debug.Log("Photon player doesn't exist in slot index of : " + curPlayerIndex);
			MakeGameRoundFinished();
		}
	}

	private IEnumerator SetNextPlayerProperties(int curPlayerIndex, string userID)
	{
		// Writes the turn again after two seconds.
		yield return new WaitForSeconds(2f);
		// a turn handed on since then stays
		if (PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurPlayerIndex) > curPlayerIndex)
		{
			yield break;
		}
		PhotonUtility.SetRoomPropertiesArray(new string[2]
		{
			PhotonEnums.Room.CurPlayerIndex,
			PhotonEnums.Room.CurPlayer
		}, new object[2]
		{
			curPlayerIndex,
			userID
		});
	}

	/// <summary>
	/// Dealer-side settlement with the same warning and dealer-change rules as RoundEndBehavior,
	/// but it reads the bank from the BankMoney room property.
	/// </summary>
	protected override IEnumerator CheckCurrentDealerStatus(PhotonPlayer dealer)
	{
		bool isDealer = IsDealer();
		if (isDealer)
		{
			AvaterManager.instance.ShowDealerStatus();
		}
		yield return new WaitForSeconds(2f);
		if (isDealer)
		{
			List<PhotonPlayer> players = new List<PhotonPlayer>();
			foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
			{
				bool playerActive = PhotonUtility.GetPlayerProperties<bool>(photonPlayer, PhotonEnums.Player.Active);
				if (dealer.UserId != photonPlayer.UserId && playerActive)
				{
					players.Add(photonPlayer);
				}
			}
			// Settles in score order. Here only a win pushes the next effect one second later,
			// while losses and draws reuse the current delay.
			players.Sort(new SortByScoreHelper());
			float delay = 0.5f;
			foreach (PhotonPlayer player in players)
			{
				bool playerActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
				if (playerActive)
				{
					bool bWon = false;
					bool bDraw = false;
					switch (GlobalVariables.gameType)
					{
						case GameType.ShanKoeMee:
							bWon = AvaterCardManager.instance.IsPlayerWonForShanKoeMee(dealer, player);
							break;
						case GameType.Blackjack:
							bWon = AvaterCardManager.instance.IsPlayerWonForTwentyOne(dealer, player, out bDraw);
							break;
						case GameType.KoeMee:
							bWon = AvaterCardManager.instance.IsPlayerWonForShanKoeMee(dealer, player);
							break;
					}
					if (bWon)
					{
						delay += 1f;
					}
					AddWinningMoneyBankGame(player, dealer, bWon, bDraw, delay);
				}
			}
			yield return new WaitForSeconds(2f);
			bool bDealerFinished = false;
			bool bWarningStarted = PhotonUtility.GetRoomProperties<bool>(PhotonEnums.Room.WarningStarted);
			int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
			bool bWonBank = false;
			// With a minimum bet of 100, warnings start at a bank of 3000. The third later round
			// ends the dealer's turn, and a remaining bank above zero counts as won.
			if (!bWarningStarted)
			{
				if (bankMoney >= GlobalVariables.MinBetAmount * 10 * 3)
				{
					PhotonUtility.SetRoomProperties(PhotonEnums.Room.WarningStarted, true);
					photonView.RPC(PhotonEnums.RPC.WarningStartedRPC, PhotonTargets.All, dealer);
					yield return new WaitForSeconds(5f);
				}
			}
			else
			{
				int warningCount = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.WarningCount);
				warningCount++;
				PhotonUtility.SetRoomProperties(PhotonEnums.Room.WarningCount, warningCount);
				if (warningCount >= 3)
				{
					bDealerFinished = true;
					if (bankMoney > 0)
					{
						bWonBank = true;
					}
				}
				else
				{
					photonView.RPC(PhotonEnums.RPC.WarningStartedRPC, PhotonTargets.All, dealer);
					yield return new WaitForSeconds(5f);
				}
			}
			if (bankMoney <= 0)
			{
				Debug.Log("Dealer done and bank money is : " + bankMoney);
				bDealerFinished = true;
			}
			// After ChangeDealerRPC, a push to friends and a social post announce the won bank,
			// using the Shan text unless the game is Blackjack.
			if (bDealerFinished)
			{
				int dealerSlotIndex = PhotonUtility.GetPlayerProperties<int>(dealer, PhotonEnums.Player.SlotIndex);
				int nextSlotIndex = GetNextSlotIndexFromIndex(dealerSlotIndex);
				PhotonPlayer nextDealer = GetPhotonPlayerFromSlot(nextSlotIndex);
				PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurDealer, nextDealer.UserId);
				Debug.Log("Next dealer to chage : " + nextDealer.NickName);
				photonView.RPC(PhotonEnums.RPC.ChangeDealerRPC, PhotonTargets.All, dealer, nextDealer, bWonBank);
				string notification = string.Format(Localisation.instance.GetText("ID_PushWonBankShan"), GlobalVariables.User.name);
				if (GlobalVariables.gameType == GameType.Blackjack)
				{
					 notification = string.Format(Localisation.instance.GetText("ID_PushWonBankTwentyOne"), GlobalVariables.User.name);
				}
				AldaRex.PR_PushNotification.SendPushToFriends(notification,string.Empty,string.Empty);
				PR_SocialPost.AddNewPost("ShanKoeMee Tournaments", notification, "post");
			}
			else
			{
				// The dealer keeps the bank, and a new round deals from the top of the deck.
				curCardIndex = 0;
				yield return new WaitForSeconds(0.5f);
				RestartGameRound();
			}
		}
		yield break;
	}

}
