/*
 * Runs the in-round catch/draw box for ShanKoeMee and Blackjack, either for a human player or
 * through an AI coroutine. Show reads the local player's comma-separated card string from Photon
 * player properties, scores it and counts its non-empty entries. From that it either opens the box
 * with all buttons hidden and starts the AI coroutine for the game, checks at once, or does
 * nothing. ShowDecisions and ShowDealerDecisions open the box with visible buttons and record this
 * player as the last decider in room properties. They also schedule button refreshes and automatic
 * moves by method name through Invoke. Check and draw hide the box before passing the move to
 * PhotonCardgameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Box_CatchDraw : Box_CardDecision
{
	#region singleton
	/// <summary>
	/// Finds the scene's instance on first read and caches it. If none exists it logs and returns
	/// null, and searches again on the next read.
	/// </summary>
	public static Box_CatchDraw instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_CatchDraw)) as Box_CatchDraw;

				if (s_Instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}

			return s_Instance;
		}
	}
	/// <summary>
	/// Drops the cached instance when the application quits.
	/// </summary>
	private void OnApplicationQuit()
	{
		s_Instance = null;
	}
	private static Box_CatchDraw s_Instance = null;
	#endregion

	public UI_Button btnCheck;
	public UI_Button btnDraw;
	public UI_Button btnCatchThreeCards;
	
	protected override void Started ()
	{
		base.Started ();

        // The handlers are passed as method-name strings, so onCheck, onDraw and onCatchThreeCards
        // must keep these exact names.
        btnCheck.AddEventListener(gameObject, "onCheck", "onSelectionChanged");
		btnDraw.AddEventListener(gameObject, "onDraw", "onSelectionChanged");
		btnCatchThreeCards.AddEventListener(gameObject, "onCatchThreeCards", "onSelectionChanged");
	}
	public override void Show()
	{
		// already up: its decision is on the way
		if(GlobalVariables.gameType == GameType.KoeMee || bActive)
			return;
		
		// Empty entries in the card string are skipped when counting, so a string ending in a
		// comma splits into three parts but counts as two cards.
		string strCardInfos			= PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.Cards);
		int scores					= 0;

		// Only these two game types compute a score; any other type keeps 0, and neither branch
		// below acts for it.
		if(GlobalVariables.gameType == GameType.ShanKoeMee)
			scores					= AvaterCardManager.instance.CalculateShanKoeMeeScores(strCardInfos);
		else if(GlobalVariables.gameType == GameType.Blackjack)
			scores					= AvaterCardManager.instance.CalculateBlackJackScores(strCardInfos);
			
		int numCards				= 0;
		string[] strCardTypes		= strCardInfos.Split(',');
		foreach(var type in strCardTypes)
		{
			if(string.IsNullOrEmpty(type))
				continue;
			numCards++;
		}

		if(GlobalVariables.gameType == GameType.ShanKoeMee)
		{
			// In ShanKoeMee, three or more cards leave the box closed. Below three, a score under
			// 8 hands the move to the AI, and 8 or more checks without opening the box.
			if(numCards < 3)
			{
				if(scores < 8)
				{
					base.Show();
					btnCheck.gameObject.SetActive(false);
					btnDraw.gameObject.SetActive(false);
					btnCatchThreeCards.gameObject.SetActive(false);
					
					// The buttons stay hidden while the coroutine decides and calls the handlers
					// itself.
					StartCoroutine(DoAIBehaviours());
				}
				else
				{
					onCheck();
				}
			}
		}
		else if(GlobalVariables.gameType == GameType.Blackjack)
		{
			Debug.Log("Showing catch/draw box for blackjack : " + scores);
			// The box opens only for a score of 0 to 20 with fewer than five cards. A score of 21,
			// or a fifth card, leaves it closed.
			if (scores < 21 && scores >= 0 && numCards < 5)
			{
				base.Show();
				btnCheck.gameObject.SetActive(false);
				btnDraw.gameObject.SetActive(false);
				btnCatchThreeCards.gameObject.SetActive(false);

				StartCoroutine(DoAITwentyOneBehaviours());
			}
		}
	}
	/// <summary>
	/// Chooses the ShanKoeMee move. It does nothing for a Local controller, and otherwise waits 4
	/// to 6 seconds first, because the integer Random.Range excludes its upper bound.
	/// </summary>
	IEnumerator DoAIBehaviours()
	{	
		if(GlobalVariables.controllerType == ControllerType.Local)
			yield break;
		
		string strCardInfos			= PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.Cards);
		int scores					= 0;

		if(GlobalVariables.gameType == GameType.ShanKoeMee)
			scores					= AvaterCardManager.instance.CalculateShanKoeMeeScores(strCardInfos);
		else if(GlobalVariables.gameType == GameType.Blackjack)
			scores					= AvaterCardManager.instance.CalculateBlackJackScores(strCardInfos);
			
		yield return new WaitForSeconds(Random.Range(4, 7));

		string[] strCardTypes		= strCardInfos.Split(',');
		List<CardBrief> cards		= new List<CardBrief>();
		foreach(var type in strCardTypes)
		{
			if(string.IsNullOrEmpty(type))
				continue;
			// Parsing ignores case, but a name that is not in CardInfoType makes Enum.Parse throw,
			// which ends the coroutine.
			CardInfoType cardType	= (CardInfoType) System.Enum.Parse(typeof(CardInfoType), type, true);
			CardBrief card			= new CardBrief(cardType);
			cards.Add(card);
		}
		int multiplePoints			= AvaterCardManager.instance.CalculateMultiplePoints(cards);
		
		int numNextPlayers			= PhotonNetworkManager.instance.GetNumNextRoundPlayers();
		int numThreeCards			= PhotonNetworkManager.instance.GetThreeCardsPlayers();
		int numActivePlayers		= PhotonNetworkManager.instance.GetNumActivePlayers();
		// Example: 5 active players with 2 three-card players give 5 - (2 + 1) = 2.
		int numTwoCards				= numActivePlayers - (numThreeCards + 1);

		// Dealer rules: a score of 5 or more checks. A 4 catches when there are more than two
		// next-round players and any three-card player, then draws; otherwise it draws. A 3
		// catches when multiplePoints is at least 2 and a three-card player exists, and then draws
		// only if numTwoCards is above zero. Lower scores draw.
		if(PhotonCardgameManager.instance.IsDealer())
		{
			Debug.Log("Dealer deciding : " + strCardInfos);
			if(scores >= 5)
			{
				Debug.Log("AI Dealer not drawing the card!");
				onCheck();
			}
			else if(scores == 4)
			{
				if(numNextPlayers > 2 && numThreeCards > 0)
				{
					Debug.Log("AI Dealer catching three cards");
					onCatchThreeCards();
					// This draw comes four seconds after the catch starts, while
					// CatchThreeCardsBehaviour keeps the buttons disabled for five.
					yield return new WaitForSeconds(4.0f);
					if(numNextPlayers > 2)
					{
						Debug.Log("AI Drawing card after catching three cards!");
						onDraw();
					}
				}
				else
				{
					Debug.Log("AI Drawing card on scores 4");
					onDraw();
				}
			}
			else if(scores == 3)
			{
				if(multiplePoints >= 2 && numThreeCards > 0)
				{
					Debug.Log("AI Dealer catching three cards - Testing luck");
					onCatchThreeCards();
					yield return new WaitForSeconds(4.0f);
					Debug.Log("AI Drawing card after catching three cards!");
					if(numTwoCards > 0)
						onDraw();
				}
				else
				{
					Debug.Log("AI Drawing card on scores 3");
					onDraw();
				}
			}
			else
			{
				Debug.Log("AI Drawing card");
				onDraw();
			}
		}
		else
		{
			// A non-dealer with 5 or more waits another 2 to 3 seconds and checks. With
			// multiplePoints of 2 or more it catches, then draws only if a fresh next-round count
			// exceeds two. Otherwise it draws at once.
			if(scores >= 5)
			{
				yield return new WaitForSeconds(Random.Range(2, 4));
				onCheck();
			}
			else if(multiplePoints >= 2)
			{
				onCatchThreeCards();
				yield return new WaitForSeconds(4.0f);
				if(PhotonNetworkManager.instance.GetNumNextRoundPlayers() > 2)
					onDraw();
			}
			else
				onDraw();
		}
	}
	/// <summary>
	/// The Blackjack AI follows the same pattern with thresholds of 16 and 15, and waits 2 to 3
	/// seconds before deciding.
	/// </summary>
	IEnumerator DoAITwentyOneBehaviours()
	{	
		if(GlobalVariables.controllerType == ControllerType.Local)
			yield break;
		
		string strCardInfos			= PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.Cards);
		int scores					= AvaterCardManager.instance.CalculateBlackJackScores(strCardInfos);
			
		yield return new WaitForSeconds(Random.Range(2, 4));

		string[] strCardTypes		= strCardInfos.Split(',');
		List<CardBrief> cards		= new List<CardBrief>();
		foreach(var type in strCardTypes)
		{
			if(string.IsNullOrEmpty(type))
				continue;
			CardInfoType cardType	= (CardInfoType) System.Enum.Parse(typeof(CardInfoType), type, true);
			CardBrief card			= new CardBrief(cardType);
			cards.Add(card);
		}
		
		int numActivePlayers		= PhotonNetworkManager.instance.GetNumActivePlayers();
		int numThreeCards			= PhotonNetworkManager.instance.GetThreeCardsPlayers();
		int numTwoCards				= numActivePlayers - (numThreeCards + 1);

		if(PhotonCardgameManager.instance.IsDealer())
		{
			Debug.Log("Dealer deciding : " + strCardInfos);
			if(scores >= 16)
			{
				Debug.Log("AI Dealer not drawing the card!");
				onCheck();
			}
			else if(scores == 15)
			{
				// Example: 4 active players with 2 three-card players give 4 - 2 = 2 > 1, so the
				// dealer catches. It then draws because numTwoCards is 4 - 3 = 1.
				if(numThreeCards > 0 && numActivePlayers - numThreeCards > 1)
				{
					onCatchThreeCards();
					yield return new WaitForSeconds(4.0f);
					Debug.Log("AI Drawing card after catching three cards!");
					if(numTwoCards > 0)
						onDraw();
				}
				else
				{
					onDraw();
				}
			}
			else
			{
				Debug.Log("AI Drawing card since points are not qualified!");
				onDraw();
			}
		}
		else
		{
			// The non-dealer waits another 2 to 3 seconds in both branches, then checks at 16 or
			// more and draws below that.
			if(scores >= 16)
			{
				yield return new WaitForSeconds(Random.Range(2, 4));
				onCheck();
			}
			else
			{
				yield return new WaitForSeconds(Random.Range(2, 4));
				onDraw();
			}
		}
	}
	/// <summary>
	/// Opens the box through the base Show, so this class's game-type and score checks are not
	/// applied.
	/// </summary>
	IEnumerator ShowWithDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		base.Show ();
	}
	public override void Hide()
	{
		base.Hide();
		
		// The network timer is stopped only when its manager exists, but the avatar box timer is
		// always stopped.
		if(PhotonNetworkManager.instance != null)
			PhotonNetworkManager.instance.StopTimer();
		
		Box_MyAvater.instance.StopTimer();
	}
	public void ShowDecisions()
	{
		// Show runs first, so its checks and any AI start still apply. The buttons are then set
		// for a non-dealer, with check and draw visible and catch hidden.
		Show();
		btnCheck.gameObject.SetActive(true);
		btnDraw.gameObject.SetActive(true);
		btnCatchThreeCards.gameObject.SetActive(false);
		
		InitialiseDecisions();
	}
	void InitialiseDecisions()
	{
		if(GlobalVariables.gameType == GameType.KoeMee)
			return;
		
		// This player's user id is stored as the last deciding player in the room properties.
		PhotonUtility.SetRoomProperties(PhotonEnums.Room.LastDecidingPlayer, PhotonNetwork.player.UserId);

		// The buttons are refreshed now and again 0.5 s later, after the card sync coroutine has
		// been started.
		CheckButtons();
		
		StartCoroutine(PhotonCardgameManager.instance.SyncFirstTimeCards());

		int numCards	= AvaterCardManager.instance.GetNumCards();
		// A check is sent automatically after 0.6 s for ShanKoeMee with three or more cards, or
		// for Blackjack with five or more cards or a stored score of 21 or more. The Blackjack
		// score comes from the player property and is not recomputed.
		if(GlobalVariables.gameType == GameType.ShanKoeMee)
		{
			if(numCards >= 3)
				Invoke("onCheck", 0.6f);
		}
		else if(GlobalVariables.gameType == GameType.Blackjack)
		{
			int scores	= PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.Scores);
			
			if(numCards >= 5 || scores >= 21)
				Invoke("onCheck", 0.6f);
		}

		Invoke("CheckButtons", 0.5f);
	}
	/// <summary>
	/// bFinished forces check-only (draw disabled), overriding the bKeepCard result.
	/// </summary>
	void CheckButtons()
	{
		bool bKeepCard	= false;
		bool bFinished	= false;

		bKeepCard	= PhotonCardgameManager.instance.CanKeepCard(out bFinished);
		
		// Without keep-card permission only drawing is allowed. Draw ends up interactable in both
		// branches, and only bFinished below can turn it off.
		if(bKeepCard)
		{
			btnCheck.SetInteractable(true);
			btnDraw.SetInteractable(true);
		}
		else
		{
			btnCheck.SetInteractable(false);
			btnDraw.SetInteractable(true);
		}
		
		if(bFinished)
		{
			btnDraw.SetInteractable(false);
			btnCheck.SetInteractable(true);
		}
		else
		{
			btnDraw.SetInteractable(true);
		}
	}
	void onSurrender()
	{
		Hide();
		
		PhotonCardgameManager.instance.Surrender(PhotonNetwork.player);
	}
	void onCatchThreeCards()
	{
		StartCoroutine(CatchThreeCardsBehaviour());
	}
	IEnumerator CatchThreeCardsBehaviour()
	{
		// The catch request runs with all three buttons disabled and the player's timer stopped.
		// After 5 s check and draw come back and the timer restarts, but the catch button stays
		// disabled.
		btnCatchThreeCards.SetInteractable(false);
		StartCoroutine(PhotonCardgameManager.instance.CallThreeCards(PhotonNetwork.player));
		btnCheck.SetInteractable(false);
		btnDraw.SetInteractable(false);
		
		AvaterManager.instance.StopTimer(PhotonNetwork.player);
		
		yield return new WaitForSeconds(5.0f);
		
		btnCheck.SetInteractable(true);
		btnDraw.SetInteractable(true);
		
		AvaterManager.instance.StartTimer(PhotonNetwork.player);
	}
	public override void onCheck()
	{
		Debug.Log("Checking in from catch draw box");
		
		// Hiding first stops the network and avatar timers before the check is reported.
		Hide();

		PhotonCardgameManager.instance.Check(PhotonNetwork.player);
	}
	void onDraw()
	{
		Hide();

		// After the draw request the player timer restarts and the card viewer opens with an
		// argument of 1.0.
		PhotonCardgameManager.instance.DrawCard(PhotonNetwork.player);
		PhotonNetworkManager.instance.StartPlayerTimer();
		Box_ViewCard.instance.Show(1.0f);
	}
	
	// Dealer's section
	public void ShowDealerDecisions()
	{
		// Show runs first, then all three buttons are made visible for the dealer.
		Show();
		btnCatchThreeCards.gameObject.SetActive(true);
		btnCheck.gameObject.SetActive(true);
		btnDraw.gameObject.SetActive(true);
		
		InitialiseDealerDecisions();
	}
	/// <summary>
	/// Sends the same call as catching three cards, but it leaves the buttons and timer untouched;
	/// it is reached only by name through Invoke.
	/// </summary>
	void onCatchAll()
	{
		StartCoroutine(PhotonCardgameManager.instance.CallThreeCards(PhotonNetwork.player));
	}
	void InitialiseDealerDecisions()
	{
		if(GlobalVariables.gameType == GameType.KoeMee)
			return;
		
		PhotonUtility.SetRoomProperties(PhotonEnums.Room.LastDecidingPlayer, PhotonNetwork.player.UserId);

		CheckDealerButtons();
		
		StartCoroutine(PhotonCardgameManager.instance.SyncFirstTimeCards());

		int numCards	= AvaterCardManager.instance.GetNumCards();
		
		if(GlobalVariables.gameType == GameType.ShanKoeMee)
		{
			// A full hand catches every three-card player (onCatchAll, by name through Invoke).
			if(numCards >= 3)
				Invoke("onCatchAll", 0.6f);
		}
		else if(GlobalVariables.gameType == GameType.Blackjack)
		{
			// In Blackjack a dealer with five or more cards also catches all. Unlike the
			// non-dealer path, there is no score-based automatic move.
			if(numCards >= 5)
				Invoke("onCatchAll", 0.6f);
		}

		
		Invoke("CheckDealerButtons", 0.5f);
	}
	void CheckDealerButtons()
	{
		bool bKeepCard	= false;
		bool bFinished	= false;

		// Without a game manager the method returns and leaves the buttons as they were.
		if(PhotonCardgameManager.instance == null)
		{
			bKeepCard	= false;
			return;
		}

		bKeepCard	= PhotonCardgameManager.instance.CanKeepCard(out bFinished);
		
		if(bKeepCard)
		{
			int numCards		= AvaterCardManager.instance.GetNumCards();
			int numThreeCards	= PhotonNetworkManager.instance.GetThreeCardsPlayers(PhotonNetwork.player);
			int numPlayers		= PhotonNetworkManager.instance.GetNumActivePlayers();
			// Catch is enabled only while the dealer holds at most 2 cards (4 in Blackjack) and
			// more than one active player is not a three-card player. For example, a third card in
			// ShanKoeMee disables it.
			int limit			= 2;
			if(GlobalVariables.gameType == GameType.Blackjack)
				limit			= 4;

			if(numCards <= limit && (numPlayers - numThreeCards) > 1)
				btnCatchThreeCards.SetInteractable(true);
			else
				btnCatchThreeCards.SetInteractable(false);
			
			btnCheck.SetInteractable(true);
		}
		else
		{
			btnCheck.SetInteractable(false);
			btnCatchThreeCards.SetInteractable(false);
		}
		
		// A finished hand overrides the settings above, allowing check only.
		if(bFinished)
		{
			btnDraw.SetInteractable(false);
			btnCatchThreeCards.SetInteractable(false);
			btnCheck.SetInteractable(true);
		}
		else
		{
			btnDraw.SetInteractable(true);
		}
	}
}
