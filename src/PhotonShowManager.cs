/*
 * Runs networked rounds of a Show-style card game on top of PhotonCardgameManager: it builds an
 * eight-to-ace deck, deals opening hands and then one card per betting round, passes the turn
 * through a slot order, and settles the round normally or early. Shared state lives in Photon room
 * and player properties (card index, slot order, turn position, first caller, last decider,
 * distributing flag), so the master client writes it while every client runs the RPC handlers and
 * display coroutines. A decision goes GoToNextDecision → GoToNextDecisionRPC →
 * GoForNextActivePlayer, which hands on the turn or deals the next round until the round limit.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using AldaRex;

public class PhotonShowManager : PhotonCardgameManager
{
	/// <summary>
	/// Cached scene instance behind the instance property; cleared on application quit so a later
	/// access searches the scene again.
	/// </summary>
	private static PhotonShowManager s_Instance = null;
	
	#region Singleton Design Pattern

    public static PhotonShowManager instance
    {
        get
        {
            // Lazy lookup: the first access searches the scene, and if no object is found it only
            // logs, so callers receive null and must cope with it.
            if (s_Instance == null)
            {
				s_Instance = FindObjectOfType(typeof (PhotonShowManager)) as PhotonShowManager;
                if (s_Instance == null)
                    Debug.Log("Could not locate an PhotonShowManager object. \n You have to have exactly one PhotonShowManager in the scene.");
            }
            return s_Instance;
        }
    }
	
	void OnApplicationQuit ()
	{
		s_Instance = null;
	}
	
	#endregion
	
	public PhotonShowManager()
	{}
	
	protected override void Started ()
	{
		base.Started ();
		// Invoke resolves ShowCards by its string name one second after start, so renaming that
		// method breaks the call without a compile error.
		Invoke ("ShowCards", 1f);
	}

	// the table's card area
	void ShowCards ()
	{
		Box_Cards.instance.Show ();
	}
	
	/// <summary>
	/// Walks every enum value from 0 to NUMBER_OF_CARDS-1 and keeps those whose name contains
	/// Eight, Nine, Ten, Jack, Queen, King or Ace; the test is a substring match on the enum name,
	/// so the deck size follows the enum's naming, not a fixed count.
	/// </summary>
	protected override List<CardInfoType> Shuffle ()
	{
		List<CardInfoType> cards = new List<CardInfoType> ();
		
		for (int i = 0; i < NUMBER_OF_CARDS; i++)
		{
			CardInfoType cardInfoType = (CardInfoType)i;
			
			string cardName = cardInfoType.ToString();
			
			if (cardName.Contains("Eight") ||
			    cardName.Contains("Nine") ||
			    cardName.Contains("Ten") ||
			    cardName.Contains("Jack") ||
			    cardName.Contains("Queen") ||
			    cardName.Contains("King") ||
			    cardName.Contains("Ace"))
			{
				cards.Add (cardInfoType);
			} 
		}
		
		// The list is shuffled in place by an extension method before being returned as the
		// round's deck.
		cards.Shuffle ();
		
		return cards;
	}
	
	protected override IEnumerator DistributeCards ()
	{
		Debug.Log ("Start Distributing cards");
		
		// The local card maps are emptied before dealing so cards from the previous round never
		// reach the new tables.
		assignedCards.Clear ();
		storedCards.Clear ();
		
		yield return new WaitForSeconds (1f);

		// Resets the round-start room state: round not completed, round index 0, dealing in
		// progress, banker card index 0 and no first caller yet.
		PhotonUtility.SetRoomPropertiesArray (
			new string[] { PhotonEnums.Room.RoundCompleted, PhotonEnums.Room.CurRoundIndex, PhotonEnums.Room.IsDistributingCards, PhotonEnums.Room.BankerCardIndex, PhotonEnums.Room.FirstCallPlayer },
			new object[] { false, 0, true, 0, string.Empty }
		);

		// Position in cardsWthType of the next undealt card; each dealt card advances it, and it
		// is mirrored to the CurCardIndex room property so another master can continue from it.
		curCardIndex = 0;
		
		if (curDealer == null) 
		{
			curDealer = PhotonUtility.GetFirstActivePlayer ();
		}

		// Only the master shuffles and deals; other clients receive their cards through
		// CardReceivedRPC.
		if (PhotonNetwork.isMasterClient) 
		{	
			int[] indexes = GetnextDealerIndexes (curDealer);
			int roundIndex = 0;
			if (curRoundIndex == 0)
				roundIndex = 1;
			else
				roundIndex = curRoundIndex + 1;
			
			// The deck is synced to the room right after shuffling so every client, and any master
			// that takes over, reads the same card order.
			cardsWthType = Shuffle ();
			SyncCardsWithServer ();
			
			PhotonUtility.SetRoomProperties (PhotonEnums.Room.CurBetAmount, GlobalVariables.MinBetAmount);
			ResetMoneyPaid ();
			
			Debug.Log ("Distributing cards for the first round!");
			
			// Maps each UserId to the comma-joined cards dealt in this pass; it is broadcast to
			// all clients and also stored as FirstTimeCards.
			Hashtable usedCardsTable = new Hashtable ();

			foreach (int slotIndex in indexes) 
			{
				PhotonPlayer player = PhotonUtility.GetPhotonPlayerFromSlotIndex (slotIndex);
				
				if (player != null) {
					bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
					int numCards = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.NumCards);
					// Opening hands are 2 cards (4 in BuuGyi); inactive players and players
					// already holding that many are skipped. Example with three active players and
					// 2 cards each: ranges 0-1, 2-3 and 4-5, leaving curCardIndex at 6. GetRange
					// needs reqNumCards cards left after curCardIndex.
					int reqNumCards = 2;
					if(GlobalVariables.gameType == GameType.BuuGyi)
						reqNumCards = 4;
					if (bActive && numCards < reqNumCards) {
						string strCards = string.Join (",", cardsWthType.GetRange (curCardIndex, reqNumCards));
						
						usedCardsTable [player.UserId] = strCards;
						storedCards [player.UserId] = strCards;
						curCardIndex += reqNumCards;
					}
				}
			}
			
			// The RPC carries the dealt cards as JSON together with the slot order used for
			// dealing.
			photonView.RPC (PhotonEnums.RPC.CardReceivedRPC, PhotonTargets.All, new object[]{usedCardsTable.toJson(), indexes});
			
			// Stored in the room so a new master in ResumeDistributeCards knows which cards have
			// already left the deck.
			PhotonUtility.SetRoomPropertiesArray (
				new string[] { PhotonEnums.Room.FirstTimeCards, PhotonEnums.Room.CurCardIndex},
				new object[] { usedCardsTable.toJson(), curCardIndex}
			);
		}
		
		yield return new WaitForSeconds (1f);
		
		if (PhotonNetwork.isMasterClient) 
		{
			PhotonUtility.SetRoomProperties (PhotonEnums.Room.CurCardIndex, curCardIndex);
			
			// The deck is written again if the room's Cards value still reads empty one second
			// after dealing.
			if (PhotonUtility.GetRoomProperties<string> (PhotonEnums.Room.Cards) == string.Empty)
				SyncCardsWithServer ();
		}
		
		// Each client clears its own NextRoundIn flag; DistributeCardsForNextRound later deals
		// only to players whose flag is true again.
		PhotonUtility.SetPlayerProperties (PhotonNetwork.player, PhotonEnums.Player.NextRoundIn, false);
		
		// The pause grows with the table: three active players give 2 + 3 = 5 seconds before turns
		// start.
		yield return new WaitForSeconds (2f + GetNumActivePlayers ());
		
		// (a master who took over from one who left may have resumed the dealing already)
		if (PhotonNetwork.isMasterClient && PhotonUtility.GetRoomProperties<bool> (PhotonEnums.Room.IsDistributingCards)) 
		{
			if (PhotonUtility.GetRoomProperties<string> (PhotonEnums.Room.Cards) == string.Empty)
				SyncCardsWithServer ();

			// In Show the highest scorer acts first; every other game type starts with the first
			// active player.
			if(GlobalVariables.gameType == GameType.Show)
			{
				curDealer = GetPlayerWithHighScore ();
			}
			else
			{
			 	curDealer = PhotonUtility.GetFirstActivePlayer ();
			}

			int[] indexes = GetnextDealerIndexes (curDealer);
			
			// CurRoundIndex becomes 1 and CurPlayerIndex 0; the dealer is stored as
			// LastDecidingPlayer, which GetNextActivePlayer skips, and clearing
			// IsDistributingCards lets DisconnectedPlayerBehavior hand on turns again.
			PhotonUtility.SetRoomPropertiesArray (
				new string[] { PhotonEnums.Room.CurCardIndex, PhotonEnums.Room.Indexes, PhotonEnums.Room.CurPlayerIndex, PhotonEnums.Room.CurRoundIndex, PhotonEnums.Room.LastDecidingPlayer, PhotonEnums.Room.IsDistributingCards },
				new object[] { curCardIndex, indexes, 0, 1, curDealer.UserId, false }
			);

			// Asks the dealer for a decision, or folds them straight away if they are marked
			// paused.
			CheckShowRaiseFold(curDealer, false);

			int curDealerSlotIndex = PhotonUtility.GetPlayerProperties<int>(curDealer, PhotonEnums.Player.SlotIndex);
			photonView.RPC (PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, new object[]{curDealer});

			UpdateBankMoney ();
		}
	}
	
	/// <summary>
	/// Ends a betting round: clears the first caller, resets the bet and money paid, then deals one
	/// more card to each player still in, or finishes the game round once the round limit is
	/// reached.
	/// </summary>
	protected virtual IEnumerator DistributeCardsForNextRound ()
	{
		Debug.Log ("DistributeCardsForNextRound");
		PhotonUtility.SetRoomProperties (PhotonEnums.Room.FirstCallPlayer, string.Empty);
		PhotonUtility.SetRoomProperties (PhotonEnums.Room.IsDistributingCards, true);
		
		UpdateBankMoney ();
		
		PhotonUtility.SetRoomProperties (PhotonEnums.Room.CurBetAmount, GlobalVariables.MinBetAmount);
		ResetMoneyPaid ();
		
		if (PhotonNetwork.isMasterClient) {
			// Only the master folds this round's debts into the running Debts table and clears
			// RoundDebts.
			RecalculateRoundDebts ();
		}
		
		yield return new WaitForSeconds (0.5f);
		
		SerialiseCards ();
		
		// The round index comes from the room, not the local field, so every client agrees on it.
		curRoundIndex = PhotonUtility.GetRoomProperties<int> (PhotonEnums.Room.CurRoundIndex);
 		
		// Round limit is 5 (3 in BuuGyi). In Show, round indexes 1, 2 and 3 deal up to 3, 4 and 5
		// cards; at index 4, 4 + 1 reaches 5 and MakeGameRoundFinished runs instead of dealing.
		int maxRound = 5;
		if(GlobalVariables.gameType == GameType.BuuGyi)
			maxRound = 3;
		
 		if ((curRoundIndex + 1) >= maxRound) {
			if (PhotonNetwork.isMasterClient) {
				MakeGameRoundFinished ();
			}
			yield break;
		}

		curDealer = GetPlayerWithHighScore ();
		int[] indexes = GetnextDealerIndexes (curDealer);
			
		if (PhotonNetwork.isMasterClient) {
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.Indexes, indexes);
			// Dealing resumes from the room's card index, where the previous deal stopped.
			curCardIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurCardIndex);
				
			int roundIndex = 0;
			if (curRoundIndex == 0)
				roundIndex = 1;
			else
				roundIndex = curRoundIndex + 1;
				
			Hashtable usedCardsTable = new Hashtable ();
				
			foreach (int slotIndex in indexes) {
				PhotonPlayer player = PhotonUtility.GetPhotonPlayerFromSlotIndex (slotIndex);
					
				if (player != null) {
					bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
					bool bNextRoundIn = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.NextRoundIn);
					int numCards = PhotonUtility.GetPlayerProperties<int> (player, PhotonEnums.Player.NumCards);
						
					// Each active player still in the round gets a single card while holding fewer
					// than curRoundIndex + 2 cards (5 in BuuGyi); if the deck is used up the
					// player is skipped with a log.
					if (bActive && bNextRoundIn) {	
						if (cardsWthType.Count > curCardIndex) {
							int reqNumCards = curRoundIndex + 2;
							if(GlobalVariables.gameType == GameType.BuuGyi)
								reqNumCards = 5;
							
							if (numCards < reqNumCards) {
								string strCard = cardsWthType [curCardIndex].ToString ();
								
								usedCardsTable [player.UserId] = strCard;
								curCardIndex += 1;
							} 
						}
						else
							Debug.Log("Argument out of range : " + curCardIndex);
					}
				}
			}
				
			photonView.RPC (PhotonEnums.RPC.CardReceivedRPC, PhotonTargets.All, new object[]{usedCardsTable.toJson(), indexes});
			// The new card position is published so a master taking over continues from the same
			// deck offset.
			PhotonUtility.SetRoomProperties (PhotonEnums.Room.CurCardIndex, curCardIndex);
		}
		
		PhotonUtility.SetPlayerProperties (PhotonNetwork.player, PhotonEnums.Player.NextRoundIn, false);
		
		if (PhotonNetwork.isMasterClient) {
			// After two seconds the master recomputes the dealer and order, because scores may
			// have changed while cards were shown.
			yield return new WaitForSeconds (2f);
			curDealer = GetPlayerWithHighScore ();
			indexes = GetnextDealerIndexes (curDealer);
				
			photonView.RPC (PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, new object[]{curDealer});
				
			// LastDecidingPlayer is set to the dealer before asking them, so the next
			// GetNextActivePlayer scan passes over them; CurRoundIndex advances by one.
			PhotonUtility.SetRoomPropertiesArray (
				new string[] { PhotonEnums.Room.LastDecidingPlayer, PhotonEnums.Room.IsDistributingCards, PhotonEnums.Room.CurCardIndex, PhotonEnums.Room.Indexes, PhotonEnums.Room.CurPlayerIndex, PhotonEnums.Room.CurRoundIndex },
				new object[] { curDealer.UserId, false, curCardIndex, indexes, 0, curRoundIndex + 1 }
			);
				
			//Pick the next player
			CheckShowRaiseFold (curDealer, false);
		}
	}
	
	/// <summary>
	/// Reads the Pausetable room JSON (UserId to bool); a decode failure or null result leaves an
	/// empty table, so nobody counts as paused.
	/// </summary>
	private void CheckShowRaiseFold(PhotonPlayer nextPlayer, bool bRaised)
	{
		Hashtable pauseTable = new Hashtable();
		string PauseTable_JSON = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.Pausetable);
		
		try
		{
			pauseTable = (Hashtable)MiniJSONL.jsonDecode(PauseTable_JSON);
			if(pauseTable == null)
				pauseTable = new Hashtable();
		}
		catch(System.Exception){}

		bool bPaused = false;
		if(nextPlayer != null && pauseTable.Contains(nextPlayer.UserId))
		{
			bPaused = (bool)pauseTable[nextPlayer.UserId];
		}

		// A paused player is folded automatically after 0.2 seconds via GoToNextDecision with -2;
		// any other player gets the show/raise box through ShowRaiseFoldRPC.
		if(bPaused)
		{
			StartCoroutine(instance.GoToNextDecision(-2, nextPlayer, 0.2f));
		}
		else
		{
			photonView.RPC (PhotonEnums.RPC.ShowRaiseFoldRPC, PhotonTargets.All, new object[] {nextPlayer, false});
		}
	}
	
	/// <summary>
	/// Started on a new master when the old one left during the opening deal: it takes the dealt
	/// card position from the room, picks the highest scorer as first to act, and closes the
	/// dealing phase with round index 1.
	/// </summary>
	protected override IEnumerator ResumeDistributeCards ()
	{
		Debug.Log ("Resuming card distribution because master client quits the game!");
		// the cards that the master who left dealt
		curCardIndex = PhotonUtility.GetRoomProperties<int> (PhotonEnums.Room.CurCardIndex);
		
		yield return new WaitForSeconds (1f);

		// Falls back to the master client as dealer when none is known locally.
		if (curDealer == null)
			curDealer = PhotonNetwork.masterClient;

		int[] indexes = GetnextDealerIndexes (curDealer);
		
		SerialiseCards ();
		
		if (PhotonNetwork.isMasterClient) {
			// The order computed before this branch is replaced by one based on the current
			// highest scorer.
			curDealer = GetPlayerWithHighScore ();
			indexes = GetnextDealerIndexes (curDealer);
			
			PhotonUtility.SetRoomProperties (PhotonEnums.Room.Indexes, indexes);
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurPlayerIndex, 0);
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.LastDecidingPlayer, curDealer.UserId);
			
			//The next player will be asked to show 
			photonView.RPC (PhotonEnums.RPC.ShowRaiseFoldRPC, PhotonTargets.All, new object[] {curDealer, false});

			//Photon Timer
			int slotIndex = PhotonUtility.GetPlayerProperties<int>(curDealer, PhotonEnums.Player.SlotIndex);
			photonView.RPC (PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, new object[]{curDealer});
			Debug.Log("Showing the bet timer for slot : " + slotIndex);
			
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurRoundIndex, 1);
			
			UpdateBankMoney ();
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.IsDistributingCards, false);
		}
	}
	
	/// <summary>
	/// Started on a new master when the old one left while dealing a later round; it applies the
	/// same round limit check as DistributeCardsForNextRound before handing out the next turn.
	/// </summary>
	protected override IEnumerator ResumeDistributeCardsForNextRound ()
	{	
		SerialiseCards ();
		
		Debug.Log ("ResumeDistributeCardsForNextRound");
		curRoundIndex = PhotonUtility.GetRoomProperties<int> (PhotonEnums.Room.CurRoundIndex);
		int maxRound = 5;
		if(GlobalVariables.gameType == GameType.BuuGyi)
			maxRound = 3;
		// Same limit rule: with round index 4 in Show, 4 + 1 reaches 5 and the game round
		// finishes.
		if ((curRoundIndex + 1) >= maxRound) {
			Debug.Log ("Sending GameRoundFinishedRPC : " + curRoundIndex);
			MakeGameRoundFinished ();
			yield break;
		}
		
		curDealer = GetPlayerWithHighScore ();
		int[] indexes = GetnextDealerIndexes (curDealer);
		
		PhotonUtility.SetRoomProperties (PhotonEnums.Room.Indexes, indexes);
		
		if (PhotonNetwork.isMasterClient) {
			yield return new WaitForSeconds (2f);
			curDealer = GetPlayerWithHighScore ();
			indexes = GetnextDealerIndexes (curDealer);
			
			PhotonUtility.SetRoomProperties (PhotonEnums.Room.Indexes, indexes);
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurPlayerIndex, 0);
			// Advances the room's round index by one, matching the update
			// DistributeCardsForNextRound makes.
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurRoundIndex, curRoundIndex + 1);
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurPlayerIndex, 0);
			
			photonView.RPC (PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, new object[]{curDealer});
			
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.LastDecidingPlayer, curDealer.UserId);
			photonView.RPC (PhotonEnums.RPC.ShowRaiseFoldRPC, PhotonTargets.All, new object[] {curDealer, false});
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.IsDistributingCards, false);
		}
	}
	
	/// <summary>
	/// Runs on every client when only one player is left in the round; earlyWinner is that player,
	/// passed by FoldCheck.
	/// </summary>
	protected virtual IEnumerator RoundEndEarly(PhotonPlayer earlyWinner)
	{
		Debug.Log ("Round End early behavior");
		
		ArrayList winnerList = new ArrayList ();
		winnerList.Add (earlyWinner);
		
		PhotonUtility.SetRoomProperties(PhotonEnums.Room.IsDistributingCards, false);
		
		yield return new WaitForSeconds (0.5f);
		
		AvaterManager.instance.CalculateWinLost (winnerList, -1);
		
		yield return new WaitForSeconds (2f);
		
		// Only the winner's own client refunds its remaining money.
		if(earlyWinner != null && PhotonNetwork.player.UserId ==  earlyWinner.UserId)
		{
			RefundRemainingMoney();
		}
		
		int bankMoney = PhotonUtility.GetRoomProperties<int> (PhotonEnums.Room.BankMoney);
		int numPlayers = GetNumPlayers();
		
		// At least two players are assumed so the winner always scores for one opponent.
		if(numPlayers < 2)
			numPlayers = 2;
		
		// Integer division runs left to right. Example: BankMoney 5000 and 3 players give 15000 /
		// 1000 = 15 for the single winner; playerBetMoney 2000 gives -(4000) / 1000 = -4 for each
		// other player, and -2500 / 1000 truncates to -2.
		int bankMoneyPerPlayer = bankMoney * numPlayers / 1000 / winnerList.Count;
		int totalBetAmountPerPlayer = -(GlobalVariables.playerBetMoney * (numPlayers - 1)) / 1000;
		
		// Only the master sends scores, each addressed to that one player: the winner gets the pot
		// share, everyone else the loss.
		if(PhotonNetwork.isMasterClient && earlyWinner != null)
		{
			Debug.Log(string.Format("Round ended early: {0} is the last in the round; scores {1} to the winner, {2} to the others", earlyWinner.NickName, bankMoneyPerPlayer, totalBetAmountPerPlayer));
			foreach (PhotonPlayer player in PhotonNetwork.playerList)
			{
				if (player.UserId == earlyWinner.UserId)
				{
					photonView.RPC (
						PhotonEnums.RPC.UpdateScoresRPC, player, new object[]{bankMoneyPerPlayer}
					);
				}
				else
				{
					photonView.RPC (
						PhotonEnums.RPC.UpdateScoresRPC, player, new object[]{totalBetAmountPerPlayer}
					);	
				}	
			}
		}
		
		yield return new WaitForSeconds (2f);

		txtTotalBet.AnimateValue(0);
		AvaterCardManager.instance.HideAllCards ();

		if (GlobalVariables.gameType == GameType.TexasPoker)
			CardsTexasManager.instance.HideCardPoints ();

		yield return new WaitForSeconds (1f);
		
		if(GlobalVariables.gameType != GameType.Blackjack)
		{
			ResetPlaceholderCards ();
		}
		
		// The master clears the card position and the pot before restarting so the next round
		// deals from a fresh deck offset.
		if (PhotonNetwork.isMasterClient) 
		{
			curCardIndex = 0;
			// the pot went to the last player in the round
			PhotonUtility.SetRoomPropertiesArray(new string[] { PhotonEnums.Room.CurCardIndex, PhotonEnums.Room.BankMoney }, new object[] { curCardIndex, 0 });
			
			ResetRoomProperties ();
			
			//Allow player to see his money label
			yield return new WaitForSeconds (1.5f);
			
			Debug.Log ("Early round ended  and RestartGameRound ");
			
			PhotonNetworkManager.instance.RestartGameRound ();
		}
	}
	
	protected override IEnumerator RoundEndBehavior ()
	{
		// (the guard stays until the master has cleared the paid pot, 13.5 s in: a player left alone takes no pot twice)
		base.Invoke("ResetRoundEndBehaviour", 15f);

		// The 15-second reset is scheduled before this guard, so even a rejected second call
		// schedules it; the guard itself stops the round end from running twice.
		if(bRoundEndBehaviourStarting)
			yield break;
		PhotonUtility.SetRoomProperties (PhotonEnums.Room.IsDistributingCards, false);

		bRoundEndBehaviourStarting = true;

		Debug.Log ("Round End behavior");
		
		// Zeroing the local card count lets the next DistributeCards give this player a full
		// opening hand.
		PhotonUtility.SetPlayerProperties (PhotonNetwork.player, PhotonEnums.Player.NumCards, 0);

		bool bActive = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Active);
		bool bNextRoundIn = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.NextRoundIn);
		
		bool bFolded = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Folded);
		
		// A client that sat out the round only waits, hides the waiting box and stops; it does no
		// scoring and no restart.
		if (!bActive || !bNextRoundIn) {
			yield return new WaitForSeconds (2f);
			
			Box_WaitingNextRound.instance.Hide ();
			yield break;
		}
	
		if(!bFolded)
		{
			AvaterCardManager.instance.ShowAllCardPoints();
		}

		string strFinalScores = GetFinalScoresString();
		yield return new WaitForSeconds (2.5f);

		if(!bFolded)
		{
			AvaterManager.instance.ShowAvaterFinalScores(strFinalScores);
		}

		yield return new WaitForSeconds (3f);
		
		// Winners come back best first; each hand is logged with its cards, name and total value.
		List<PokerHandComparer> winnersList = AvaterCardManager.instance.CalculateWinnersShowAndPoker();
		foreach (PokerHandComparer hand in winnersList)
		{
			LogHand (hand.userID, hand.handValue.ToString (), hand.totalHandVal);
		}
		yield return new WaitForSeconds (0.5f);

		//If I have folded, no need to calculate
		if(!bFolded && bActive)
		{
			AvaterManager.instance.CalculateWinLostShow(winnersList);
		}
		AddWinningMoney(winnersList);
		
		yield return new WaitForSeconds (3.5f);

		if (GlobalVariables.gameType == GameType.TexasPoker)
			CardsTexasManager.instance.HideCardPoints ();

		AvaterCardManager.instance.HideAllCards ();
		yield return new WaitForSeconds (1f);
		
		if(GlobalVariables.gameType != GameType.Blackjack)
		{
			ResetPlaceholderCards ();
		}

		yield return new WaitForSeconds(3f);
 
		txtTotalBet.AnimateValue(0);
		
		// When no next round can be played the coroutine stops here, and the round-end flag stays
		// set until the scheduled reset clears it.
		if(!CanPlayNextRound())
		{
			yield break;
		}
		
		if (PhotonNetwork.isMasterClient) 
		{
			// the pot is paid out
			PhotonUtility.SetRoomPropertiesArray(new string[] { PhotonEnums.Room.CurCardIndex, PhotonEnums.Room.BankMoney }, new object[] { 0, 0 });
			
			ResetRoomProperties ();
			
			//Allow player to see his money label
			yield return new WaitForSeconds (1f);

			RestartGameRound ();
		}
		yield return new WaitForSeconds(5f);
		bRoundEndBehaviourStarting = false;
	}
	
	/// <summary>
	/// Restarts only on the master and only when debt is zero or less. The parameterless
	/// RestartGameRound() calls in this class bind to a different overload, not this one.
	/// </summary>
	private void RestartGameRound(int debt)
	{
		if (PhotonNetwork.isMasterClient && debt <= 0) 
		{
			curCardIndex = 0;
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurCardIndex, curCardIndex);
			
			ResetRoomProperties ();
			Debug.Log ("Early round ended  and RestartGameRoundWithDebt ");
			
			PhotonNetworkManager.instance.RestartGameRound ();
		}
	}
	
	/// <summary>
	/// Runs on every client except curWinningPlayer's: shows final scores, then finds the top score
	/// among the other players and marks every active player with that score a winner.
	/// </summary>
	protected IEnumerator DividingMoneyBehavior(PhotonPlayer curWinningPlayer)
	{
		Debug.Log ("Dividing winnings from the bank money : " + PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney));
		
		int excludedIndex = 0;
		
		string strFinalScores = GetFinalScoresString();
		yield return new WaitForSeconds (0.5f);
		
		AvaterManager.instance.ShowAvaterFinalScores (strFinalScores);
		yield return new WaitForSeconds (3f);
		
		int index = 0;
		// The array is sized for all players but filled only for those other than
		// curWinningPlayer, so the unused slot stays 0. Example: other scores 3 and -1 in a table
		// of three give [3, -1, 0] and a top score of 3.
		int[] scoreArray = new int[PhotonNetwork.playerList.Length];
		ArrayList maxPlayerScoresList = new ArrayList ();
		
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
			if(curWinningPlayer.UserId != player.UserId)
			{
				int score = PhotonUtility.ParseInt(player.CustomProperties, PhotonEnums.Player.Scores);
				scoreArray [index] = score;
				index++;
			}
		}
		
		int highest_scores = Mathf.Max (scoreArray);
		ArrayList winnerList = new ArrayList ();
		// This pass checks Active while the first one does not, so an active curWinningPlayer
		// whose score equals the maximum is included.
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
			bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
			
			if(bActive)
			{
				int score = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.Scores);
				if (score == highest_scores) {
					maxPlayerScoresList.Add (player.UserId);
					winnerList.Add (player);
				}
			}
		}
		
		yield return new WaitForSeconds(0.5f);
		
		AvaterManager.instance.CalculateWinLost (winnerList, excludedIndex);
		yield return new WaitForSeconds(3f);
		
		txtTotalBet.AnimateValue(0);
		
		if (PhotonNetwork.isMasterClient) {
			PhotonNetworkManager.instance.RestartGameRound ();
		}
	}
	
	// a hand of the round end, best first: the player, its cards and the hand's name
	protected void LogHand(string userID, string handName, int handScores)
	{
		// Unknown user ids are skipped; the Cards property is comma-joined and its trailing comma
		// is trimmed for the log.
		PhotonPlayer player = PhotonUtility.GetPhotonPlayerFromID (userID);
		if (player != null)
		{
			Debug.Log (string.Format ("Hand of {0}: {1} {2} ({3})", player.NickName, PhotonUtility.GetPlayerProperties<string> (player, PhotonEnums.Player.Cards).TrimEnd (','), handName, handScores));
		}
	}
	
	/// <summary>
	/// Show and Show_AllIns share the Show scoring string, the two Texas variants share TexasPoker,
	/// BuuGyi has its own; any other game type returns an empty string.
	/// </summary>
	protected string GetFinalScoresString()
	{
		string strFinalScores = string.Empty;
		if(GlobalVariables.gameType == GameType.Show || GlobalVariables.gameType == GameType.Show_AllIns)
		{
			strFinalScores = AvaterCardManager.instance.GetFinalScoresString(GameType.Show);
		}
		else if(GlobalVariables.gameType == GameType.TexasPoker || GlobalVariables.gameType == GameType.TexasPoker_AllIns)
		{
			strFinalScores = AvaterCardManager.instance.GetFinalScoresString(GameType.TexasPoker);
		}
		else if(GlobalVariables.gameType == GameType.BuuGyi)
		{
			strFinalScores = AvaterCardManager.instance.GetFinalScoresString(GameType.BuuGyi);	
		}
		return strFinalScores;
	}
	
	/// <summary>
	/// For each player, adds how far their round debt exceeds each other player with a positive
	/// round debt. Example: A 300, B 100, C 0 gives A +200 (C is skipped for having no debt), B 0
	/// and C 0. Totals go into Debts and RoundDebts is cleared.
	/// </summary>
	public void RecalculateRoundDebts()
	{
		Hashtable roundDebtTable = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.RoundDebts).toHashtable();
		Hashtable debtTable = PhotonUtility.GetRoomProperties<string> (PhotonEnums.Room.Debts).toHashtable ();
		
		List<PlayerDebt> debtList = new List<PlayerDebt>();
		
		foreach (DictionaryEntry entry in roundDebtTable) 
		{
			string userID = entry.Key.ToString();
			// The cast requires the decoded JSON values to be doubles.
			double debt = (double)entry.Value;
			
			debtList.Add(new PlayerDebt(userID, debt));
		}
		
		// The sort does not change the totals, since every player is compared with every other
		// player.
		debtList.Sort (new SortByPlayerDebtHelper ());
		
		foreach (PlayerDebt playerDebt in debtList) 
		{
			int total = 0;
			foreach (PlayerDebt otherPlayerDebt in debtList) {
				if (playerDebt.userID != otherPlayerDebt.userID && otherPlayerDebt.debt > 0) 
				{
					double delta = playerDebt.debt - otherPlayerDebt.debt;
					
					if(delta > 0)
					{
						total += Mathf.Abs((int)delta);
					}
				}
			}
			
			// Adds to the debt already recorded for this player; a missing entry is parsed by the
			// helper.
			int debtRecordedTillNow = AldaRex.PR_Utility.ParseInt (debtTable, playerDebt.userID);
			int recordedDebt = debtRecordedTillNow + total;

			debtTable[playerDebt.userID] = recordedDebt;
		}
		
		PhotonUtility.SetRoomProperties (PhotonEnums.Room.Debts, AldaRex.PR_Extensions.toJson(debtTable));
		PhotonUtility.SetRoomProperties (PhotonEnums.Room.RoundDebts, string.Empty);
	}
	
	/// <summary>
	/// Waits the given delay, then broadcasts the decision: -2 folds, -3 or 0 passes, a positive
	/// amount calls or raises. The first decision of a betting phase sets bStartPlaceBet and, only
	/// in ShanKoeMee, Blackjack and KoeMee, arms a 20-second MakePlaceBetCompleted fallback.
	/// </summary>
	public IEnumerator GoToNextDecision(int betAmount, PhotonPlayer curPlayer, float delay)
	{
		yield return new WaitForSeconds (delay);
		if(!bStartPlaceBet)
		{
			bStartPlaceBet = true;
			bPlaceBetCompleted = false;
			
			if(GlobalVariables.gameType == GameType.ShanKoeMee
			   || GlobalVariables.gameType == GameType.Blackjack
			   || GlobalVariables.gameType == GameType.KoeMee)
				Invoke("MakePlaceBetCompleted", 20f);
		}
		
		photonView.RPC (PhotonEnums.RPC.GoToNextDecisionRPC, PhotonTargets.All, new object[]{betAmount, curPlayer});
	}
	
	/// <summary>
	/// Fallback that ends betting once per cycle: with a single active player it restarts the
	/// round, otherwise it deals the next round. GoForNextActivePlayer cancels the pending call
	/// when betting moves on normally.
	/// </summary>
	protected override void MakePlaceBetCompleted()
	{
		Debug.Log("MakePlaceBetCompleted : " + bPlaceBetCompleted);
		if(!bPlaceBetCompleted)
		{
			int numActivePlayers = GetNumActivePlayers();
			
			if(numActivePlayers == 1)
			{
				//Restart the game, because  no money is shared among player
				RestartGameRound();
			}
			else
			{
				PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurPlayerIndex, 0);
				StartCoroutine(DistributeCardsForNextRound());
			}
			bStartPlaceBet = false;
			bPlaceBetCompleted = true;
		}
	}
	
	/// <summary>
	/// Returns the first active player, in playerList order, holding the top score; ties go to the
	/// earlier player.
	/// </summary>
	protected PhotonPlayer GetPlayerWithHighScore ()
	{
		int index = 0;
		// Unfilled slots stay 0, so when every active score is below 0 the maximum is 0, no active
		// player matches, and the master client is returned. Example: active scores -1 and -3 at a
		// table of three give [-1, -3, 0] and max 0.
		int[] scoreArray = new int[PhotonNetwork.playerList.Length];

		foreach (PhotonPlayer player in PhotonNetwork.playerList) {
			bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
			
			if (bActive) 
			{
				int score = PhotonUtility.ParseInt (player.CustomProperties, PhotonEnums.Player.Scores);
				scoreArray [index] = score;
				index++;
			}
		}

		int highest_scores = Mathf.Max (scoreArray);
		foreach (PhotonPlayer player in PhotonNetwork.playerList) {
			bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
			
			if(bActive)
			{
				int score = PhotonUtility.ParseInt (player.CustomProperties, PhotonEnums.Player.Scores);
				if (score == highest_scores)
				{	
					return player;
				}
			}
		}
		return PhotonNetwork.masterClient;
	}
	
	protected int GetHighestScoreIndex()
	{
		return 0;
	}
	
	/// <summary>
	/// Scans the slot order from curPlayerIndex for a present, active, unfolded player who is not
	/// the last decider, writes its position back through ref, and stores position + 1 in the room
	/// so the next scan starts after it. Example: order [2, 0, 1] starting at 0 with slot 2 as last
	/// decider returns slot 0, sets curPlayerIndex to 1 and the room to 2.
	/// </summary>
	protected PhotonPlayer GetNextActivePlayer(int[] indexes, ref int curPlayerIndex)
	{
		if(curPlayerIndex < indexes.Length)
		{
			string lastDecidingPlayer = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.LastDecidingPlayer);
			for(int i = curPlayerIndex; i < indexes.Length; i ++)
			{
				int slotIndex = indexes[i];
				PhotonPlayer player = PhotonUtility.GetPhotonPlayerFromSlotIndex(slotIndex);
				bool bActive = false;
				bool folded = false;
				if (player != null) {
					bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
					folded = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Folded);
					
					if (bActive && !folded && (lastDecidingPlayer != player.UserId)) {
						curPlayerIndex = i;
						PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurPlayerIndex, curPlayerIndex + 1);
						return player;
					} 
				}
			}
		}
		
		// No candidate left: -1 and null tell the caller the betting round has gone all the way
		// round.
		curPlayerIndex = -1;
		return null;
	}
	
	/// <summary>
	/// Broadcasts to all clients; the handler only resets the idle timer.
	/// </summary>
	public void RecalculateDebts (PhotonPlayer curPlayer, int playerBetAmount)
	{
		photonView.RPC (PhotonEnums.RPC.RecalculateDebtsRPC, PhotonTargets.All, new object[] {curPlayer, playerBetAmount});
	}
	
	/// <summary>
	/// Counts players who are active and hold more than zero money.
	/// </summary>
	public int GetNumberOfPlayersWhoStillHasMoney()
	{	
		int numActivePlayers = 0;
		foreach(PhotonPlayer photonPlayer in PhotonNetwork.playerList)
		{
			bool bActive = PhotonUtility.GetPlayerProperties<bool>(photonPlayer, PhotonEnums.Player.Active);
			long playerMoney = PhotonUtility.GetPlayerProperties<long>(photonPlayer, PhotonEnums.Player.Money);
			
			if(bActive && playerMoney > 0)
				numActivePlayers ++;
		}
		
		return numActivePlayers;
	}
	
	[PunRPC]
	protected void RecalculateDebtsRPC (PhotonPlayer curPlayer, int playerBetAmount)
	{
		ResetIdleTime();
	}

	[PunRPC]
	protected void ShowRaiseFoldRPC(PhotonPlayer nextPlayer, bool bRaised)
	{
		ResetIdleTime();

		if(nextPlayer == null)
			return;
		
	 	// Every client receives this, but only the named player's client opens the show/raise box.
	 	if (nextPlayer.UserId == PhotonNetwork.player.UserId)
		{
			Box_ShowRaise.instance.Show (nextPlayer, bRaised);
		}
	}

	[PunRPC]
	protected void CalculateWinningsRPC(ArrayList winnerList)
	{
		ResetIdleTime();
	}

	[PunRPC]
	protected void GoToNextDecisionRPC(int betAmount, PhotonPlayer curPlayer)
	{
		int curBetAmount = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurBetAmount);
		// Every client logs the decision; only the master goes on to move the turn.
		Debug.Log(string.Format("Decision of {0}: {1}", curPlayer.NickName, betAmount == -2 ? "fold" : (betAmount <= 0 ? "check" : (betAmount > curBetAmount ? "raise to " : "call ") + betAmount)));
		if(!PhotonNetwork.isMasterClient)
			return;
		ResetIdleTime();
		
		int[] indexes = PhotonUtility.GetRoomProperties<int[]>(PhotonEnums.Room.Indexes);
		int curPlayerIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurPlayerIndex);
		
		// A fold ends the round early when one active player or none remains; otherwise it falls
		// through with -2, which is never above the current bet, and -2 leaves CurBetAmount
		// unchanged.
		if(betAmount == -2)//Means the player is folded
		{
			if(FoldCheck(indexes, curPlayer))
				return;
		}
		else if(betAmount == -3)
		{

			GoForNextActivePlayer(indexes, ref curPlayerIndex, false, -2, curPlayer);
			return;
		}
		else if(betAmount == 0)
		{
			GoForNextActivePlayer(indexes, ref curPlayerIndex, false, -2, curPlayer);
			return;
		}
		
		bool isSomeOneJoined = false;
		bool isMoneyRaised = false;
		
		GlobalVariables.curBetAmount = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurBetAmount);
				
		// A stored CurPlayerIndex of 0 means nobody has yet been handed the turn from this order,
		// so the deciding player, usually the dealer, becomes the first caller.
		if(curPlayerIndex == 0)
		{
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.FirstCallPlayer, curPlayer.UserId);
		}
		
		// A raise makes the raiser the first caller and rebuilds the order from them, restarting
		// at position 0, so betting ends when the turn comes back round to the raiser.
		if (betAmount > GlobalVariables.curBetAmount) {
			PhotonUtility.SetRoomProperties (PhotonEnums.Room.MoneyRaised, true);
			PhotonUtility.SetRoomProperties (PhotonEnums.Room.FirstCallPlayer, curPlayer.UserId);
			
			indexes = MoneyRaisedPlayerIndexes(curPlayer);
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.Indexes, indexes);
			
			isSomeOneJoined = true;
			curPlayerIndex = 0;
			
		}
		else
		{
			isMoneyRaised = PhotonUtility.GetRoomProperties<bool>(PhotonEnums.Room.MoneyRaised);
		}
		
		if(!AldaRex.PR_Config.bReleaseVersion)
			Debug.Log("Slot indexes : " + AldaRex.PR_Utility.GetSeperatedValues<int>(indexes, ", "));
		
		GoForNextActivePlayer(indexes, ref curPlayerIndex, isSomeOneJoined, betAmount, curPlayer);
	}
	
	/// <summary>
	/// Moves the turn on: a non-fold amount becomes the room's current bet; if the next player is
	/// the first caller, or none is left, the raise state is cleared and the next round is dealt;
	/// otherwise the timer starts and that player is asked to show, raise or fold.
	/// </summary>
	private void GoForNextActivePlayer(int[] indexes, ref int curPlayerIndex, bool isMoneyRaised, int betAmount, PhotonPlayer lastPlayer)
	{
		PhotonPlayer nextPlayer = GetNextActivePlayer(indexes, ref curPlayerIndex);
		
		if(nextPlayer != null)
		{
			string firstCallPlayerUserID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.FirstCallPlayer);
			if (nextPlayer.UserId == firstCallPlayerUserID) {
				if(!AldaRex.PR_Config.bReleaseVersion)
					Debug.Log("Now all bets seems to be done and reached to the first caller");
				
				PhotonUtility.SetRoomProperties(PhotonEnums.Room.MoneyRaised, false);
				PhotonUtility.SetRoomProperties(PhotonEnums.Room.MoneyRaisedPlayer, string.Empty);
				
				nextPlayer = null;
			}
		}
		
		if(betAmount != -2)//Equals to continuue
		{
			if(!AldaRex.PR_Config.bReleaseVersion)
				Debug.Log("Skipping the current player!");
			
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurBetAmount, betAmount);
		}

		if(nextPlayer == null) //All active players have placed the bet and game round can be finished
		{
			if(!AldaRex.PR_Config.bReleaseVersion)
				Debug.Log("All the bets accepted and now distributing for the next round");
			
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurPlayerIndex, 0);
			StartCoroutine(DistributeCardsForNextRound());
		}
		else
		{
			//Photon Timer
			photonView.RPC (PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, new object[]{nextPlayer});
			
			//lastDecidingPlayer will make the cards visible to everyone
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.LastDecidingPlayer, nextPlayer.UserId);
			
			//The next player will be asked to show 
			photonView.RPC (PhotonEnums.RPC.ShowRaiseFoldRPC, PhotonTargets.All, new object[] {nextPlayer, isMoneyRaised});
		}
		
		// Any pending 20-second fallback is cancelled, since the turn has now moved on.
		CancelInvoke("MakePlaceBetCompleted");
	}
	
	/// <summary>
	/// Counts active players in the current order; with one or none left it broadcasts the early
	/// finish naming the last one counted (null if none) and returns true so the caller stops.
	/// </summary>
	private bool FoldCheck(int[] indexes, PhotonPlayer curPlayer)
	{
		int numActivePlayersFollowingTheRound = 0;
		PhotonPlayer otherPlayer = null;
		foreach(int index in indexes)
		{
			PhotonPlayer photonPlayer = PhotonUtility.GetPhotonPlayerFromSlotIndex(index);
			
			if(photonPlayer != null)
			{
				bool bNextRoundIn = PhotonUtility.GetPlayerProperties<bool>(photonPlayer, PhotonEnums.Player.NextRoundIn);
				bool bActive = PhotonUtility.GetPlayerProperties<bool>(photonPlayer, PhotonEnums.Player.Active);			
				
				if(bActive)
				{
					numActivePlayersFollowingTheRound ++;
					otherPlayer = photonPlayer;
				}
			}
		}
		
		if(numActivePlayersFollowingTheRound <= 1)
		{
			photonView.RPC (PhotonEnums.RPC.GameRoundFinishedEarlyRPC, PhotonTargets.All, new object[]{otherPlayer});
			return true;
		} 
		return false;
	}

	[PunRPC]
	protected override void GameRoundFinishedRPC()
	{
		// Runs on every client: the master marks the game as not started, each client flags itself
		// active and in for the next round, then runs the round-end sequence.
		ResetIdleTime();
		Debug.Log("GameRoundFinishedRPC");
		if(PhotonNetwork.isMasterClient)
		{
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.GameStarted, false);
		}
		
		Box_WaitingNextRound.instance.Hide();
		PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.Active, true);
		PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.NextRoundIn, true);
		
		StartCoroutine(RoundEndBehavior());
	}
	
	[PunRPC]
	protected virtual void GameRoundFinishedEarlyRPC(PhotonPlayer playerLeft)
	{
		ResetIdleTime();
		// Same as GameRoundFinishedRPC, but runs the early ending that pays the pot to playerLeft.
		if(PhotonNetwork.isMasterClient)
		{
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.GameStarted, false);
		}
		
		PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.Active, true);
		PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.NextRoundIn, true);
		Box_WaitingNextRound.instance.Hide();
		StartCoroutine(RoundEndEarly(playerLeft));
	}

	[PunRPC]
	protected override void DivideWinningMoneyRPC(PhotonPlayer curWinningPlayer)
	{
		ResetIdleTime();
		// The winning player's own client does not run the division.
		if (PhotonNetwork.player.UserId != curWinningPlayer.UserId) 
			{
			Debug.Log ("Having second just for dividing money!");
			StartCoroutine (DividingMoneyBehavior (curWinningPlayer));
		}
	}

	public override void OnPhotonPlayerDisconnected (PhotonPlayer disconnectedPlayer)
	{
		// Every client starts the coroutine, but all of its work happens only on the master.
		StartCoroutine(DisconnectedPlayerBehavior(disconnectedPlayer));
	}

	protected override IEnumerator DisconnectedPlayerBehavior (PhotonPlayer disconnectedPlayer)
	{
		// The slot index is read before the leaver's properties are overwritten further down.
		int player_slot_index = PhotonUtility.GetPlayerProperties<int>(disconnectedPlayer, PhotonEnums.Player.SlotIndex);
		
		if(PhotonNetwork.isMasterClient)
		{
			RemovePlayerFromSlot(player_slot_index);
			
			PhotonUtility.AddDisconnectedPlayer (disconnectedPlayer);
			
			
			photonView.RPC (PhotonEnums.RPC.RemoveAvaterFromSlotRPC, PhotonTargets.All, new object[]{player_slot_index});
			
			int numActivePlayers = GetNumActivePlayers();
			
			string masterClientID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.MasterClientID);
			Debug.Log ("You're master client and tracking disconnected player behaviours");
			
			// When the leaver was the stored master, this client has taken over; it records itself
			// as master and, if dealing was in progress with more than one active player, resumes
			// the opening deal (round 0) or the next-round deal and stops here.
			if(disconnectedPlayer.UserId == masterClientID)
			{
				PhotonUtility.SetRoomProperties(PhotonEnums.Room.MasterClientID, PhotonNetwork.player.UserId);
				yield return new WaitForSeconds(1f);
				
				bool bDistributing = PhotonUtility.GetRoomProperties<bool>(PhotonEnums.Room.IsDistributingCards);
				int curRoundIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurRoundIndex);

				Debug.Log("Disconnected player is former masterclient and distributing : " + bDistributing);

				if(bDistributing && numActivePlayers > 1)
				{
					curDealer = PhotonNetwork.player;
					if(curRoundIndex == 0)
					{
						StartCoroutine(ResumeDistributeCards ());
					}
					else
					{
						StartCoroutine(ResumeDistributeCardsForNextRound ());
					}
					yield break;
				}
			}
			
			// 1.) if the player was first call
			// 2.) if the player holds distributing role
			// 3.) if the disconnected player holds last decider role
			string firstCallPlayerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.FirstCallPlayer);
			// Passing the first-caller role on keeps a stop point for the betting round; without
			// one, turns would keep going round.
			if(disconnectedPlayer.UserId == firstCallPlayerID)
			{
				PhotonPlayer nextPlayer = GetNextFirstCallPlayer(disconnectedPlayer);
				if(nextPlayer != null)
				{
					PhotonUtility.SetRoomProperties(PhotonEnums.Room.FirstCallPlayer, nextPlayer.UserId);
				}
			}

			Photon_Events.FireOnPhotonPlayerDisconnectedEvent(disconnectedPlayer);

			// The leaver is marked inactive, out of the next round and given score -1.
			PhotonUtility.SetPlayerPropertiesArray (
				disconnectedPlayer, 
				new string[]{PhotonEnums.Player.Active, PhotonEnums.Player.NextRoundIn, PhotonEnums.Player.Scores}, 
				new object[]{false, false, -1}
			);


			photonView.RPC(PhotonEnums.RPC.ShowDisconnectedBoxRPC, PhotonTargets.All, new object[]{disconnectedPlayer.NickName});
			
			//If only 1 player is there in the room after removing the player
			//then just also remove the instant bet money 
			int numPlayers = GetNumActivePlayers();
			
			// (a round that is ending pays its pot itself)
			if(numPlayers <= 1 && !bRoundEndBehaviourStarting)
			{
				// Pays the pot to the last remaining player minus commission, waived for VIP
				// players. Example: a pot of 1010 at a 0.05 rate gives a fee of 50.5, truncated to
				// 50, so 960 is credited.
				PhotonUtility.AddOfflineGameEvent(PhotonNetwork.player);
				ExitGames.Client.Photon.Hashtable roomProperities = PhotonNetwork.room.CustomProperties;
				int bankedMoney = PhotonUtility.ParseInt(roomProperities, PhotonEnums.Room.BankMoney);
				float fee = bankedMoney * GlobalVariables.commision;
				
				if(GlobalVariables.Player.isVIP())
					fee = 0;
				
				if(bankedMoney > 0)
				{
					int winorLoss = bankedMoney - (int)fee;
					Debug.Log(string.Format("Round money: {0} is the last at the table and takes the pot {1}, gets {2}", PhotonNetwork.player.NickName, bankedMoney, winorLoss));
					PlayerUtility.AddCredits(winorLoss, GlobalVariables.gameType.ToString(), PhotonNetwork.room.Name, callbackUpdateCredits);
					RemoveChips(AvaterManager.instance.GetMyAvaterPosition(), -1, false);	
				}
				
				AvaterCardManager.instance.ResetCardProperties ();
				ResetPlayerRoundProperties (PhotonNetwork.player);
				Invoke("CheckPlayersDelay", 1.5f);
				
				// The room is reset to no dealing, no game and an empty pot so the next round
				// starts from the beginning.
				curCardIndex = 0;
				PhotonUtility.SetRoomPropertiesArray(new string[] { PhotonEnums.Room.CurCardIndex, PhotonEnums.Room.BankMoney, PhotonEnums.Room.GameStarted, PhotonEnums.Room.IsDistributingCards },
				                                     new object[] { curCardIndex, 0, false, false });

				ResetPlaceholderCards ();
				AvaterCardManager.instance.HideAllCards ();
				// the round ends here (its dealing, turns or end included): nobody is left to play it
				Box_ShowRaise.instance.Hide ();
				// Stops every coroutine on this component, including any dealing or turn waits of
				// the abandoned round.
				StopAllCoroutines ();
				yield break;
			}
			
			//this is for others
			int curPlayerIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurPlayerIndex);
			bool isMoneyRaised = PhotonUtility.GetRoomProperties<bool>(PhotonEnums.Room.MoneyRaised);
			int[] indexes = PhotonUtility.GetRoomProperties<int[]>(PhotonEnums.Room.Indexes);
			bool bRoundCompleted = PhotonUtility.GetRoomProperties<bool> (PhotonEnums.Room.RoundCompleted);
			bool bDistributingCards = PhotonUtility.GetRoomProperties<bool> (PhotonEnums.Room.IsDistributingCards);
			
			// while the cards are dealt the dealing gives the next turn; otherwise the turn of the player who
			// left goes on to the next player (or the betting round closes)
			if(!bRoundCompleted && !bDistributingCards && !bRoundEndBehaviourStarting)
			{
				string lastDecidingUserID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.LastDecidingPlayer);
				
				// Only when the leaver held the turn is it passed on, with -2 so the current bet
				// stays as it is.
				if(disconnectedPlayer.UserId == lastDecidingUserID)
				{
					GoForNextActivePlayer(indexes, ref curPlayerIndex, isMoneyRaised, -2, disconnectedPlayer);
				}
			}
		}
	}
}
