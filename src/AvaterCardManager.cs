/*
 * Acts as a scene-wide singleton that routes card dealing, reveals and scoring to two AvaterCard
 * views. avaterCard answers every rank, winner, count and score query, while myAvaterCard receives
 * the same deals and reveals. The public counters are shared round state that HideAllCards and
 * ResetCardProperties zero together. Both Assign methods must run first, since ShowCard,
 * GetNumCards and several scoring methods use avaterCard directly. It also parses comma-separated
 * card strings from Photon player properties into points and uses them to settle
 * dealer-against-player results.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AvaterCardManager : MonoBehaviour {

	private static AvaterCardManager s_Instance = null;
	
	/// <summary>
	/// Finds the scene's manager on first access and caches it; while none exists it returns null,
	/// and the next access searches again.
	/// </summary>
	public static AvaterCardManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance =  FindObjectOfType(typeof(AvaterCardManager)) as AvaterCardManager;
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Clears the cached instance so no reference to a destroyed manager outlives shutdown.
	/// </summary>
	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	/// <summary>
	/// Table-wide card view that every rank, winner, score and count query below reads.
	/// </summary>
	protected AvaterCard avaterCard;
	/// <summary>
	/// Second view fed the same cards and reveals as avaterCard; its Show and reveal calls always
	/// pass true for the flag.
	/// </summary>
	protected AvaterCard myAvaterCard;

	/// <summary>
	/// Index of the next card ShowCardPointsDelay reveals; it rises by one per reveal and returns
	/// to 0 on either reset.
	/// </summary>
	public int curPlayerCardShowIndex = 0;
	public int curPlayerCardIndex = 0; // for flipping all cards
	public int numCards = 0; // num cards assigned
	public int numAICards = 0; // num AI cards assigned

	public void AssignAvaterCard(AvaterCard avaterCard)
	{
		this.avaterCard = avaterCard;
	}

	public void AssignMyAvaterCard(AvaterCard avaterCard)
	{
		this.myAvaterCard = avaterCard;
	}

	/// <summary>
	/// Hides both views' points (false for avaterCard, true for myAvaterCard), rewinds their
	/// indices, clears the placeholders when a card game manager exists, and zeroes the counters.
	/// </summary>
	public void HideAllCards()
	{
		if (avaterCard != null) 
		{
			avaterCard.HideCardPoints(false);
			avaterCard.ResetCardIndex();
		}
			
		if (myAvaterCard != null) 
		{
			myAvaterCard.HideCardPoints(true);
			myAvaterCard.ResetCardIndex();
		}

		// the dice table has no cards
		PhotonCardgameManager cardgameManager = PhotonCardgameManager.instance;
		if (cardgameManager != null)
			cardgameManager.ResetPlaceholderCards();

		curPlayerCardShowIndex = 0;
		curPlayerCardIndex = 0; // for flipping all cards
		numCards = 0; // num cards assigned
		numAICards = 0; // num AI cards assigned
	}

	/// <summary>
	/// Zeroes the same counters and indices as HideAllCards, but leaves points visible and
	/// placeholders untouched.
	/// </summary>
	public void ResetCardProperties()
	{
		curPlayerCardShowIndex = 0;
		curPlayerCardIndex = 0;
		numCards = 0;
		numAICards = 0;

		if (avaterCard != null) 
		{
			avaterCard.ResetCardIndex();
		}

		if (myAvaterCard != null) 
		{
			myAvaterCard.ResetCardIndex();
		}
	}

	/// <summary>
	/// Only an empty string is rejected; both views must already be assigned, and myAvaterCard
	/// always gets true while avaterCard gets the caller's flag.
	/// </summary>
	public void ShowCard(PlaceholderCard placeholderCard, string strCardInfo, bool bRemote)
	{
		if (strCardInfo != string.Empty) 
		{
			myAvaterCard.Show(placeholderCard, strCardInfo, true);
			avaterCard.Show(placeholderCard, strCardInfo, bRemote);
		} else {
			Debug.Log("Card type can't be empty");
		}
	}

	/// <summary>
	/// Unlike ShowCard, this checks both views and only logs when either is missing.
	/// </summary>
	public void AssignCardEarly(int index, string strCardInfo)
	{
		if (strCardInfo != string.Empty && myAvaterCard != null && avaterCard != null) 
		{
			myAvaterCard.AssignCard(index, strCardInfo);
			avaterCard.AssignCard(index, strCardInfo);
		} else {
			Debug.Log("Card typem myAvatercard can't be empty");
		}
	}

	/// <summary>
	/// This and the two methods below return null while avaterCard is unassigned, so callers must
	/// accept null.
	/// </summary>
	public PhotonPlayer CalculateWinner()
	{
		if (avaterCard != null)
		{
			return avaterCard.CalculateWinner();
		}
		return null;
	}

	public List<PokerHandComparer> CalculateWinnersShowAndPoker()
	{
		if (avaterCard != null)
		{
			return avaterCard.CalculateWinnersShowAndPoker();
		}
		return null;
	}

	public List<BuGyiHandComparer> CalculateWinnersBuGyi()
	{
		if (avaterCard != null)
		{
			return avaterCard.CalculateWinnersBuGyi();
		}
		return null;
	}

	/// <summary>
	/// Queues the next card's reveal after delay seconds; the coroutine always gets false for the
	/// table view's flag.
	/// </summary>
	public void ShowCardPoints(float delay, bool bRemote = false)
	{
		StartCoroutine(ShowCardPointsDelay(delay, false));
	}

	public void ShowAllCardPoints()
	{
		if (avaterCard != null)
		{
			StartCoroutine(ShowAllCardPointsDelay());
		}
	}

	/// <summary>
	/// Reveals indices 0 to 4 at 0.5 s steps, so the first appears after 0.5 s and the last after
	/// 2.5 s.
	/// </summary>
	IEnumerator ShowAllCardPointsDelay()
	{
		for (int i = 0; i < 5; i++) 
		{
			yield return new WaitForSeconds (0.5f);
			avaterCard.ShowCardPoints(i, false, true);
		}
	}

	/// <summary>
	/// Reveals the card at curPlayerCardShowIndex on both views, then advances the index, so three
	/// calls reveal cards 0, 1 and 2. The index stays put when avaterCard is missing.
	/// </summary>
	IEnumerator ShowCardPointsDelay(float delay, bool bRemote = false)
	{
		yield return new WaitForSeconds (delay);
		if (avaterCard != null)
		{
			avaterCard.ShowCardPoints(curPlayerCardShowIndex, bRemote, false);
			if (myAvaterCard != null)
			{
				myAvaterCard.ShowCardPoints(curPlayerCardShowIndex, true, true);
			}
			curPlayerCardShowIndex++;
		}
	}

	/// <summary>
	/// Needs avaterCard assigned; the overload below returns 0 for a null player.
	/// </summary>
	public int GetNumCards()
	{
		return avaterCard.GetNumActiveCards();
	}

	public int GetNumCards(PhotonPlayer player)
	{
		if (player != null) 
		{
			return avaterCard.GetNumActiveCards(player);
		}
		return 0;
	}

	public int GetThreeRowsRank(PhotonPlayer player = null)
	{
		if (player != null) 
		{
			return avaterCard.GetThreeRowsRank(player);
		}
		return 0;
	}


	/// <summary>
	/// With a null player the out suit stays Club and the rank is 0.
	/// </summary>
	public int GetPlayerCardRank(PhotonPlayer player, out CardType highestCardType)
	{
		highestCardType = CardType.Club;
		if (player != null) 
		{
			return avaterCard.GetHighestRankForTheCard(player, out highestCardType);
		}
		return 0;
	}

	/// <summary>
	/// Card counts come from each side's Cards string, the dealer's points are recomputed from its
	/// cards, and the player's points come from its Scores property. Ranks, suits and the Multiple
	/// property feed the checks below.
	/// </summary>
	public bool IsPlayerWonForShanKoeMee(PhotonPlayer dealer, PhotonPlayer player)
	{
		CardType dealerCardType = CardType.Club;
		CardType playerCardType = CardType.Club;

		int dealerCardRank = GetPlayerCardRank(dealer, out dealerCardType);
		int playerCardRank = GetPlayerCardRank(player, out playerCardType);

		string dealerCardInfo = PhotonUtility.GetPlayerProperties<string> (dealer, PhotonEnums.Player.Cards);
		int dealerNumCards = PhotonUtility.GetPlayerProperties<int> (dealer, PhotonEnums.Player.NumCards);
		dealerNumCards = GetNumCardsFromCardInfo (dealerCardInfo);

		string playerCardInfo = PhotonUtility.GetPlayerProperties<string> (player, PhotonEnums.Player.Cards);
		int playerNumCards = PhotonUtility.GetPlayerProperties<int> (player, PhotonEnums.Player.NumCards);
		playerNumCards = GetNumCardsFromCardInfo (playerCardInfo);

		int dealerMultiples = PhotonUtility.GetPlayerProperties<int> (dealer, PhotonEnums.Player.Multiple);
		int playerMultiples = PhotonUtility.GetPlayerProperties<int> (player, PhotonEnums.Player.Multiple);

		int dealerWinningPoints = PhotonUtility.GetPlayerProperties<int> (dealer, PhotonEnums.Player.Scores);
		dealerWinningPoints = instance.CalculateShanKoeMeeScores (dealerCardInfo);
		int playerWinningPoints = PhotonUtility.GetPlayerProperties<int> (player, PhotonEnums.Player.Scores);

		// San is exactly two cards scoring 8 or 9; a two-card hand of 10 and 9 scores 9 and is
		// San, three cards scoring 9 are not.
		bool playerSan = (playerNumCards == 2 && (playerWinningPoints == 8 || playerWinningPoints == 9));
		bool dealerSan = (dealerNumCards == 2 && (dealerWinningPoints == 8 || dealerWinningPoints == 9));


		// With a multiple of 5 on either side, a player San wins outright; equal multiples go to
		// the higher rank with ties to the player, else the higher multiple wins.
		if (dealerMultiples == 5 || playerMultiples == 5) {
			if (playerSan) {
				return true;
			}

			if (dealerMultiples == playerMultiples) {
				if (dealerCardRank > playerCardRank) {
					return false;
				} else {
					return true;
				}
			}

			if (dealerMultiples > playerMultiples) {
				return false;
			} else {
				return true;
			}

		} else {
			// Higher points win, except that a dealer ahead loses when only the player has San,
			// e.g. dealer 9 with three cards against player 8 with two.
			if (dealerWinningPoints > playerWinningPoints)
			{
				if (dealerSan)
				{
					return false;
				}
				else if (playerSan)
				{
					return true;
				}
				return false;
			}
			else if (dealerWinningPoints < playerWinningPoints)
			{
				return true;
			}
			else 
			{
				// On equal points fewer cards win, then the higher rank, then the higher CardType
				// value; the dealer takes a full tie.
				if (dealerNumCards > playerNumCards) 
				{
					return true;
				}
				else if (dealerNumCards < playerNumCards) 
				{
					return false;
				}

				if (dealerCardRank < playerCardRank)
				{
					return true;
				}
				else if (dealerCardRank == playerCardRank)
				{
					if (dealerCardType < playerCardType) 
					{
						return true;
					}else
					{
						return false;
					}
				}else
				{
					return false;
				}
			}
		}
	}

	/// <summary>
	/// Dealer scores under 15 and player scores under 16 become -1, so such a player never wins;
	/// dealer 14 against player 15 is -1 against -1, a draw, which returns false. Codes 97 to 99
	/// compare as plain numbers.
	/// </summary>
	public bool IsPlayerWonForTwentyOne(PhotonPlayer dealer, PhotonPlayer player, out bool bDraw)
	{
		int dealerWinningPoints = PhotonUtility.GetPlayerProperties<int> (dealer, PhotonEnums.Player.Scores);
		int playerWinningPoints = PhotonUtility.GetPlayerProperties<int> (player, PhotonEnums.Player.Scores);

		if (dealerWinningPoints < 15)
			dealerWinningPoints = -1;

		if (playerWinningPoints < 16)
			playerWinningPoints = -1;

		if (dealerWinningPoints == playerWinningPoints) 
		{
			bDraw = true;
		} else {
			bDraw = false;
		}

		return (playerWinningPoints > dealerWinningPoints);
	}

	/// <summary>
	/// Counts entries whose trimmed text exceeds three characters; blank entries, such as after a
	/// trailing comma, are skipped, and an empty string gives 0.
	/// </summary>
	public int GetNumCardsFromCardInfo(string strCardinfos)
	{
		int numCards = 0;
		string[] cardInfos = strCardinfos.Split (',');
		foreach (string cardinfo in cardInfos) 
		{
			if (cardinfo.Trim ().Length > 3) 
			{
				numCards++;
			}
		}

		return numCards;
	}

	/// <summary>
	/// Returns 1, not 0, when player is null.
	/// </summary>
	public int GetShanKoeMeeWinningPoints(PhotonPlayer player)
	{
		if (player != null) 
		{
			return avaterCard.GetShanKoeMeeWinningPoints(player);
		}
		return 1;
	}

	/// <summary>
	/// Reveals with index -1 only when curPlayer matches avaterCard.myPlayer by UserId; curPlayer
	/// must not be null.
	/// </summary>
	public void ShowPlayerCardPoints(PhotonPlayer curPlayer)
	{
		if (avaterCard.myPlayer != null && avaterCard.myPlayer.UserId == curPlayer.UserId) 
		{
			avaterCard.ShowCardPoints(-1, false);
		}
	}

	/// <summary>
	/// Empty when the player or avaterCard is missing; GetPlayerCardPoints below checks only the
	/// player.
	/// </summary>
	public string GetPlayerCardTypes(PhotonPlayer player)
	{
		string strCards = string.Empty;
		if (player != null && avaterCard != null)
		{
			strCards = avaterCard.GetPlayerCardTypes(player);
		}

		return strCards;
	}

	public string GetPlayerCardPoints(PhotonPlayer player)
	{
		string strCards = string.Empty;
		if (player != null)
		{
			strCards = avaterCard.GetPlayerCardPoints(player);
		}

		return strCards;
	}

	/// <summary>
	/// The hand values returned alongside are not kept; an unlisted game type or a missing myPlayer
	/// gives 0.
	/// </summary>
	public int GetCurrentScores(GameType gameType, bool bFinal)
	{
		int winningPoints = 0; // calculate winner points

		if (avaterCard.myPlayer != null) 
		{		
			switch (gameType) 
			{
			case GameType.BuuGyi:
				winningPoints = avaterCard.CalculateScoresforBuuGyee();
				break;
			case GameType.KoeMee:
				winningPoints = avaterCard.CalculateScoresforKoeMee();
				break;
			case GameType.ShanKoeMee:
				winningPoints = avaterCard.CalculateScoresforShanKoeMee();
				break;
			case GameType.Show:
			case GameType.Show_AllIns:
				HandValue handValueShow = HandValue.HighCard;
				winningPoints = avaterCard.CalculateScoresforShow (bFinal, out handValueShow);
				break;
			case GameType.TexasPoker:
			case GameType.TexasPoker_AllIns:
				HandValue handValueTexasPoker = HandValue.HighCard;
				winningPoints = avaterCard.CalculateScoresTexasPoker (bFinal, string.Empty, out handValueTexasPoker);
				break;
			case GameType.Blackjack:
				winningPoints = avaterCard.CalculateScoresforBlackjack ();
				break;
			}
		}
		return winningPoints;
	}

	/// <summary>
	/// Hands a given card string to avaterCard's Texas Poker calculation; nothing comes back to the
	/// caller.
	/// </summary>
	public void CalculateScoresTexasPoker(bool bFinal, string cardInfos)
	{
		HandValue handValue = HandValue.HighCard;
		avaterCard.CalculateScoresTexasPoker(bFinal, cardInfos, out handValue);
	}

	/// <summary>
	/// True once avaterCard holds at least as many cards as the non-empty entries in the local
	/// player's Cards property; three entries with two cards held gives false.
	/// </summary>
	public bool IsCardSynced()
	{
		int numCards = avaterCard.GetActualNumCards ();
		int numCardsDealt = 0;

		string[] cardInfos = PhotonUtility.GetPlayerProperties<string> (PhotonNetwork.player, PhotonEnums.Player.Cards).Split (',');
		foreach (string cardInfo in cardInfos) 
		{
			if (cardInfo != string.Empty) 
			{
				numCardsDealt++;
			}
		}

		if (numCards < numCardsDealt) 
		{
			return false;
		} else 
		{
			return true;
		}
	}

	public int CalculateBlackJackScores()
	{
		return avaterCard.CalculateScoresforBlackjack ();
	}

	/// <summary>
	/// Counts 14 as 1 and clamps other points to 1 through 10, then subtracts the largest of 30, 20
	/// or 10 the total reaches; points 14, 13 and 7 give 1 + 10 + 7 = 18, scored 8. Entries without
	/// an underscore are ignored.
	/// </summary>
	public int CalculateShanKoeMeeScores(string strCardInfos)
	{
		int numPoints = 0;
		string[] arrCardInfos = strCardInfos.Split (',');
		foreach (string strCardInfo in arrCardInfos) {
			string[] arrCardInfo = strCardInfo.Split ('_');
			if (arrCardInfo.Length > 1)
			{
				int points = -1;
				CardType cardType = CardsManager.instance.GetCardTypeAndPoints (strCardInfo, out points);
				if (points == 14) {
					numPoints += 1;
				} else {
					points = Mathf.Clamp (points, 1, 10);
					numPoints += points;
				}
			}
		}

		if (numPoints >= 30) {
			numPoints -= 30;
		} else if (numPoints >= 20) {
			numPoints -= 20;
		} else if (numPoints >= 10) {
			numPoints -= 10;
		}

		return numPoints;
	}

	/// <summary>
	/// Stored points are 1 for 14 and otherwise clamped to 1 through 10, so every parsed card is
	/// active. Special results: 99 for two 1s, 98 for a 1 with a 10, 97 for five cards at 21 or
	/// under, matching ConvertScoreToTypeBlackjack's labels.
	/// </summary>
	public int CalculateBlackJackScores(string strCardInfos)
	{
		int numPoints = 0;
		List<CardBrief> cardInfo = new List<CardBrief>();
		string[] arrCardInfos = strCardInfos.Split (',');
		foreach (string strCardInfo in arrCardInfos) {
			string[] arrCardInfo = strCardInfo.Split ('_');
			if (arrCardInfo.Length > 1)
			{
				int points = -1;
				CardType cardType = CardsManager.instance.GetCardTypeAndPoints (strCardInfo, out points);
				if (points == 14) {
					numPoints += 1;
				} else {
					points = Mathf.Clamp (points, 1, 10);
					numPoints += points;
				}
				cardInfo.Add (new CardBrief (cardType, points == 14 ? 1 : points));
			}
		}

		int blackjackScore = 0;
		int activeCards = 0;
		foreach (CardBrief cardBrief in cardInfo) 
		{
			if (cardBrief.points != -1) 
			{
				activeCards++;
			}
		}

		bool bUsed10 = false;
		foreach (CardBrief cardBrief in cardInfo) 
		{
			int points = cardBrief.points;
			if (points > 10)
				points = 10;
			
			// A 1 is worth 11 in a two-card hand and 10 in a three-card hand; with other counts it
			// stays 1.
			if (activeCards == 2) 
			{
				if (points == 1) 
				{
					points = 11;
				}
			} 
			else if(activeCards == 3)
			{
				if (points == 1) 
				{
					points = 10;
					bUsed10 = true;
				}
			}
			if (points != -1)
			{
				blackjackScore += points;
			}
		}

		// Drops 9 once; 1, 5 and 9 make 10 + 5 + 9 = 24, then 15.
		if (blackjackScore > 21) 
		{
			if (bUsed10)
			{
				blackjackScore -= 9;
			}
		}

		if (activeCards == 2) 
		{
			if (cardInfo [0].points == 1 && cardInfo [1].points == 1) 
			{
				blackjackScore = 99;
			} 
			else if (cardInfo [0].points == 1 && cardInfo [1].points == 10) 
			{
				blackjackScore = 98;
			} 
			else if (cardInfo [0].points == 10 && cardInfo [1].points == 1) 
			{
				blackjackScore = 98;
			}
		}

		if (activeCards == 5) 
		{
			if (blackjackScore <= 21) 
			{
				blackjackScore = 97;
			}
		}

		if (blackjackScore == 0) 
		{
			blackjackScore = numPoints;
		}

		return blackjackScore;
	}

	/// <summary>
	/// Counts only cards whose points are not -1, matching suit and points against the first such
	/// card: two cards of one suit give 2, three of one suit give 3, else 1, and exactly three
	/// sharing the first card's points give 5. Two 7s of different suits give 1. Each counted
	/// CardType must cast to 0 through 3 to index numCardType.
	/// </summary>
	public int CalculateMultiplePoints(List<CardBrief> cards)
	{
		int[] numCardType = new int[4]{0,0,0,0};
		int numCardCount = 0;
		int samePointsCount = 0;
		int firstCardPoints = -1;
		CardType cardType = CardType.None;
		int cardTypeCount = 0;

		foreach (CardBrief card in cards)
		{
			if (card.points != -1) 
			{
				numCardCount++;
				numCardType [(int)card.cardType]++;

				if (firstCardPoints == -1) {
					firstCardPoints = card.points;
					samePointsCount++;
				} else {
					if (firstCardPoints == card.points) {
						samePointsCount++;
					}
				}

				if (cardType == CardType.None) {
					cardType = card.cardType;
					cardTypeCount++;
				} else {
					if (cardType == card.cardType) {
						cardType = card.cardType;
						cardTypeCount++;
					}
				}
			}
		}

		int multipleValue = 1;

		if (numCardCount == 2 && cardTypeCount == 2) {
			multipleValue = 2;
		} else if (numCardCount == 3 && cardTypeCount == 3) {
			multipleValue = 3;
		} else {
			multipleValue = 1;
		}

		if (samePointsCount == 3) 
		{
			multipleValue = 5;
		}

		return multipleValue;
	}

	/// <summary>
	/// ShanKoeMee shows 99 as 5x; Show and TexasPoker read the local player's HandValue property.
	/// All-in variants, or a missing avaterCard or myPlayer, give an empty string.
	/// </summary>
	public string GetFinalScoresString(GameType gameType, bool bFinal = true)
	{
		string strFinalScores = string.Empty;
		int winningPoints = 0; // calculate winner points

		if (avaterCard != null && avaterCard.myPlayer != null) 
		{		
			switch (gameType) 
			{
			case GameType.BuuGyi:
				winningPoints = avaterCard.CalculateScoresforBuuGyee();
				strFinalScores = ConvertScoreToTypeBuuGyee (winningPoints);
				break;
			case GameType.KoeMee:
				winningPoints = avaterCard.CalculateScoresforKoeMee();
				strFinalScores = winningPoints.ToString();
				break;
			case GameType.ShanKoeMee:
				winningPoints = avaterCard.CalculateScoresforShanKoeMee();
				if (winningPoints == 99) {
					strFinalScores = "5x";
				} else {
					strFinalScores = winningPoints.ToString ();
				}
				break;
			case GameType.Show:
				string strHandValue = PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.HandValue);
				strFinalScores = strHandValue;
				break;
			case GameType.TexasPoker:
				string strTexasPokerHandValue = PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.HandValue);
				strFinalScores = strTexasPokerHandValue;
				break;
			case GameType.Blackjack:
				winningPoints = avaterCard.CalculateScoresforBlackjack ();
				strFinalScores = ConvertScoreToTypeBlackjack (winningPoints);
				break;
			}
		}

		return strFinalScores;
	}

	/// <summary>
	/// Writes each seated player's Scores and the player per slot, and 0 and null for empty slots.
	/// Both arrays need MaxSlots entries, and MaxSlots must not exceed 6, the local label array's
	/// size.
	/// </summary>
	public void CalculateEarlyScores(GameType gameType, ref int[] earlyScores, ref PhotonPlayer[] earlyPlayers)
	{
		string[] strEarlyScores = new string[6] {"","","","","",""};

		for (int i = 0; i < PhotonNetworkManager.MaxSlots; i++) 
		{
			PhotonPlayer curPlayer =  PhotonUtility.GetPhotonPlayerFromSlotIndex (i);
			if (curPlayer != null) 
			{			
				int curPlayerScores = PhotonUtility.GetPlayerProperties<int>(curPlayer, PhotonEnums.Player.Scores);
				strEarlyScores[i] = ConvertScoreToTypeBlackjack (curPlayerScores);

				earlyScores [i] = curPlayerScores;
				earlyPlayers[i] = curPlayer;
			}
			else
			{
				earlyScores [i] = 0;
				earlyPlayers [i] = null;
			}
		}
	}

	/// <summary>
	/// Maps -1 to N/A and any other score straight to a list index, so values must lie from 0 to
	/// 60.
	/// </summary>
	private string ConvertScoreToTypeShow(int scores)
	{
		if (scores == -1) 
		{
			return "N/A";
		}

		PointType pointType = (PointType)scores;

		string[] strArr = new string[] 
		{"None", 
			"High Card(8)", "High Card(9)", "High Card(10)", "High Card(Jack)", "High Card(Queen)", "High Card(King)", "High Card(Ace)", 
			"One Pair", "One Pair(8)", "One Pair(9)", "One Pair(10)", "One Pair(Jack)", "One Pair(Queen)", "One Pair(King)", "One Pair(Ace)", 
			"Two Pairs(8)", "Two Pairs(9)", "Two Pairs(10)", "Two Pairs(Jack)", "Two Pairs(Queen)", "Two Pairs(King)", "Two Pairs(Ace)", 
			"Three Of a Kind", "Three Of a Kind(8)", "Three Of a Kind(9)", "Three Of a Kind(10)", "Three Of a Kind(Jack)", "Three Of a Kind(Queen)", "Three Of a Kind(King)", "Three Of a Kind(Ace)", 
			"Straight (Small)", "Straight (Big)", "Straight (Royal)", 
			"Full House(8)", "Full House(9)", "Full House(10)", "Full House(Jack)", "Full House(Queen)", "Full House(King)", "Full House(Ace)", 
			"Flush(Club)", "Flush(Diamond)", "Flush(Heart)", "Flush(Spade)", 
			"Four Of a Kind", "Four Of a Kind(8)", "Four Of a Kind(9)", "Four Of a Kind(10)", "Four Of a Kind(Jack)", "Four Of a Kind(Queen)", "Four Of a Kind(King)", "Four Of a Kind(Ace)", 
			"Straight Flush(Jack)", "Straight Flush(Queen)", "Straight Flush(King)", "Straight Flush(Ace)", 
			"Royal Flush(Club)", "Royal Flush(Diamond)", "Royal Flush(Heart)", "Royal Flush(Spade)"};
		return strArr[scores];
	}

	/// <summary>
	/// Same mapping over a longer list valid for 0 to 115; the last three indices all read Royal
	/// Flush.
	/// </summary>
	private string ConvertScoreToTypeTexasPoker(int scores)
	{
		if (scores == -1) 
		{
			return "N/A";
		}

		TexasPointType pointType = (TexasPointType)scores;

		string[] strArr = new string[] 
		{"None", 
			"High Card(2)", "High Card(3)", "High Card(4)", "High Card(5)", "High Card(6)", "High Card(7)", "High Card(8)", "High Card(9)", "High Card(10)", "High Card(Jack)", "High Card(Queen)", "High Card(King)", "High Card(Ace)", 
			"One Pair", "One Pair(2)", "One Pair(3)", "One Pair(4)", "One Pair(5)", "One Pair(6)", "One Pair(7)", "One Pair(8)", "One Pair(9)", "One Pair(10)", "One Pair(Jack)", "One Pair(Queen)", "One Pair(King)", "One Pair(Ace)", 
			"Two Pairs(2)", "Two Pairs(3)", "Two Pairs(4)", "Two Pairs(5)", "Two Pairs(6)", "Two Pairs(7)", "Two Pairs(8)", "Two Pairs(9)", "Two Pairs(10)", "Two Pairs(Jack)", "Two Pairs(Queen)", "Two Pairs(King)", "Two Pairs(Ace)", 
			"Three Of a Kind", "Three Of a Kind(2)", "Three Of a Kind(3)", "Three Of a Kind(4)", "Three Of a Kind(5)", "Three Of a Kind(6)", "Three Of a Kind(7)", "Three Of a Kind(8)", "Three Of a Kind(9)", "Three Of a Kind(10)", "Three Of a Kind(Jack)", "Three Of a Kind(Queen)", "Three Of a Kind(King)", "Three Of a Kind(Ace)", 
			"Straight(2)", "Straight(3)", "Straight(4)", "Straight(5)", "Straight(6)", "Straight(7)", "Straight(8)", "Straight(9)", "Straight(10)", "Straight(Jack)", "Straight(Queen)", "Straight(King)", "Straight(Ace)", 
			"Royal Straight", 
			"Flush(Club)", "Flush(Diamond)", "Flush(Heart)", "Flush(Spade)", 
			"Full House(2)", "Full House(3)", "Full House(4)", "Full House(5)", "Full House(6)","Full House(7)", "Full House(8)", "Full House(9)", "Full House(10)", "Full House(Jack)", "Full House(Queen)", "Full House(King)", "Full House(Ace)", 
			"Four Kinds", "Four Of a Kind(2)", "Four Of a Kind(3)", "Four Of a Kind(4)", "Four Of a Kind(5)", "Four Of a Kind(6)", "Four Of a Kind(7)", "Four Of a Kind(8)", "Four Of a Kind(9)", "Four Of a Kind(10)", "Four Of a Kind(Jack)", "Four Of a Kind(Queen)", "Four Of a Kind(King)", "Four Of a Kind(Ace)", 
			"Straight Flush(2)","Straight Flush(3)","Straight Flush(4)","Straight Flush(5)","Straight Flush(6)","Straight Flush(7)","Straight Flush(8)","Straight Flush(9)","Straight Flush(10)", "Straight Flush(Jack)", "Straight Flush(Queen)", "Straight Flush(King)", "Straight Flush(Ace)", 
			"Royal Flush",
			"Royal Flush",
			"Royal Flush"
		};
		return strArr[scores];
	}

	/// <summary>
	/// Labels the blackjack scoring's special codes -1, 21 and 97 to 99; any other score prints as
	/// a number.
	/// </summary>
	private string ConvertScoreToTypeBlackjack(int scores)
	{
		string strText = "-1";
		switch (scores) {
		case -1:
			strText = "Dead";
			break;
		case 21:
			strText = "*Twenty One*";
			break;
		case 97:
			strText = "Paut!";
			break;
		case 98:
			strText = "Blackjack";
			break;
		case 99:
			strText = "San Pan";
			break;
		default:
			strText = scores.ToString();
			break;
		}

		return strText;
	}

	/// <summary>
	/// Uses the same labels as the blackjack conversion.
	/// </summary>
	private string ConvertScoreToTypeBuuGyee(int scores)
	{
		string strText = "-1";
		switch (scores) {
		case -1:
			strText = "Dead";
			break;
		case 21:
			strText = "*Twenty One*";
			break;
		case 97:
			strText = "Paut!";
			break;
		case 98:
			strText = "Blackjack";
			break;
		case 99:
			strText = "San Pan";
			break;
		default:
			strText = scores.ToString();
			break;
		}

		return strText;
	}

	/// <summary>
	/// Only 99 gets a label; other scores print as numbers.
	/// </summary>
	private string ConvertScoreToTypeShanKoeMee(int scores)
	{
		string strText = "-1";
		switch (scores) {
		case 99:
			{
				strText = "3 In a row";
			}
			break;
		default:
			strText = scores.ToString ();
			break;
		}

		return strText;
	}
}
