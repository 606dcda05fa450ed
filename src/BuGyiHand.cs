/*
 * Scores five-card hands by looking for three cards whose points sum to a multiple of ten, and
 * compares the resulting scores. CreateBuGyiHand sorts the cards and runs EvaluateHand. It packs
 * the score, the hand category and the sorted ranks into a BuGyiHandComparer, whose IsWon picks a
 * winner from the score first and then from the ranks. CardBrief turns a card enum name of the
 * form prefix_rank into type, suit, rank and points. Point values depend on
 * GlobalVariables.gameType at the moment the card is built, so the same card can score differently
 * in different game types.
 */
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Snapshot of one player's evaluated hand. totalHandVal is the score from EvaluateHand, in falling
/// strength 11, 10, 1–9, then -1, or 0 when the hand was not five cards. It is the first key IsWon
/// compares.
/// </summary>
public class BuGyiHandComparer
{
	public string userID = string.Empty;
	public string playerID = string.Empty;
	public int totalHandVal = 0;
	public BuGyiHandValue handValue = BuGyiHandValue.HighCard;
	public List<Rank> rankOrders = new List<Rank>();

	public BuGyiHandComparer()
	{

	}

	public BuGyiHandComparer(string userID, string playerID, int totalHandVal, BuGyiHandValue handValue, List<Rank> rankOrders)
	{
		this.userID = userID;
		this.playerID = playerID;
		this.totalHandVal = totalHandVal;
		this.handValue = handValue;
		// ConvertAll builds a new list, so later changes to the caller's list do not alter this
		// comparer's tie-break order.
		this.rankOrders = rankOrders.ConvertAll(rank => rank);
	}

	/// <summary>
	/// Returns true only when this hand strictly beats y. A higher totalHandVal wins, and on equal
	/// totals the first differing rank in rankOrders decides. A full tie returns false from both
	/// sides, so neither counts as the winner.
	/// </summary>
	public bool IsWon(BuGyiHandComparer y)
	{
		if (this.totalHandVal > y.totalHandVal) return true;
		if (this.totalHandVal < y.totalHandVal) return false;

		// Only positions that both lists have are compared; if one list is a prefix of the other,
		// the result is false.
		for (int i = 0; i < this.rankOrders.Count; i++)
		{
			if (i < rankOrders.Count && i < y.rankOrders.Count)
			{
				if (rankOrders[i] > y.rankOrders[i])
					return true;
				else if (rankOrders[i] < y.rankOrders[i])
					return false;
			}
		}
		return false;
	} // IsWon

} // BuGyiHandComparer

public class BuGyiHand
{
	class SuitCounter
	{
		public Suit suit;
		public int count;
	} // SuitCounter

	class RankCounter
	{
		public Rank rank = Rank.Two;
		public int count = 0;
	} // RankCounter
	
	List<RankCounter> ranklist = new List<RankCounter>();

	public BuGyiHand()
	{
	} // BuGyiHand

	/// <summary>
	/// Sorts the caller's list in place, so the caller sees the reordered cards afterwards. The
	/// bestCards found during evaluation are not kept in the result.
	/// </summary>
	public static BuGyiHandComparer CreateBuGyiHand(string strUserID, string playerID, List<CardBrief> cards)
	{
		BuGyiHand buGyiHand = new BuGyiHand();
		List<Rank> rankOrders = new List<Rank>();
		int totalHandVal = 0;

		// sort
		cards.Sort(new AldaRex.SortByCardBriefScoresHelper());

		// evaluate hand
		BuGyiHandValue handValue = BuGyiHandValue.HighCard;
		List<CardBrief> bestCards = new List<CardBrief>();
		handValue = buGyiHand.EvaluateHand(cards, out bestCards, out rankOrders, out totalHandVal);
		return new BuGyiHandComparer(strUserID, playerID, totalHandVal, handValue, rankOrders);
		
	} // CreateBuGyiHand
	
	/// <summary>
	/// Any count other than exactly five yields HighCard with handVal 0 and empty outputs.
	/// Otherwise handVal is 11 for BuLay, 10 for BuGyi, 1–9 for Normal, and -1 with HighCard when
	/// no triple exists.
	/// </summary>
	public BuGyiHandValue EvaluateHand(List<CardBrief> cards, out List<CardBrief> bestCards, out List<Rank> ranksOrder, out int handVal)
	{
		ranklist.Clear();
		cards.Sort(new AldaRex.SortByCardBriefScoresHelper());
		
		ranksOrder = new List<Rank>();
		bestCards = new List<CardBrief>();
		handVal = 0;

		BuGyiHandValue handValue = BuGyiHandValue.HighCard;

		if (cards.Count != 5)
			return BuGyiHandValue.HighCard;

		ranksOrder = new List<Rank>();

		foreach (var cardbrief in cards)
		{
			ranksOrder.Add(cardbrief.rank);
		}
		// ranksOrder holds all five ranks, not only the two left over, in the order
		// SortByRankHelper defines; IsWon reads it position by position.
		ranksOrder.Sort(new AldaRex.SortByRankHelper());

		// see if three cards match the rule
		int combinatorialVal = 0;
		List<int> bestIndices = new List<int>();
		bool found = false;
		// Finds the first i<j<x triple, in sorted order, whose points sum to a multiple of ten.
		// Setting all three indices to 100 plus the break ends every loop after the first hit. The
		// triple chosen never changes handVal, because when the triple sum is a multiple of ten,
		// the leftover sum mod 10 equals the full-hand sum mod 10.
		for (int i = 0; i < cards.Count; i++)
		{
			for (int j = i + 1; j < cards.Count; j++)
			{
				for (int x = j + 1; x < cards.Count; x++)
				{
					combinatorialVal = cards[i].points + cards[j].points + cards[x].points;
					if (combinatorialVal % 10 == 0)
					{
						bestCards.Add(cards[i]);
						bestCards.Add(cards[j]);
						bestCards.Add(cards[x]);
						bestIndices.Add(i);
						bestIndices.Add(j);
						bestIndices.Add(x);
						found = true;
						i = 100;
						j = 100;
						x = 100;
						break;
					}
				}
			}
		}

		int totalHand = 0;
		int fullHandTotal = 0;
		// totalHand sums the two cards outside the triple (all five when none was found, though it
		// is then overwritten with -1); fullHandTotal sums all five.
		for (int i = 0; i < cards.Count; i++)
		{
			if (!bestIndices.Contains(i))
			{
				totalHand += cards[i].points;
			}

			fullHandTotal += cards[i].points;			 
		}

		// Checked before the triple result. For example, points 1,1,2,2,3 total 9, so the hand is
		// BuLay with handVal 11 even though 1+2+2+… has no multiple-of-ten triple to test.
		if (fullHandTotal < 10)
		{
			handValue = BuGyiHandValue.BuLay;
			totalHand = 11;
			handVal = totalHand;
			return handValue;
		}

		// Example: points 3,7,10,5,4 give triple 3+7+10=20 and leftover 5+4=9, so the hand is
		// Normal with handVal 9. A leftover of 6+4=10 would give 0 and become BuGyi with handVal
		// 10.
		if (found)
		{
			totalHand %= 10;
			handValue = BuGyiHandValue.Normal;

			if (totalHand == 0)
			{
				handValue = BuGyiHandValue.BuGyi;
				totalHand = 10;
			}
		}
		else
		{
			// 无牛
			totalHand = -1;
		}
		

		handVal = totalHand;
		return handValue;

	} // EvaluateHand

} // BuGyiHand

/// <summary>
/// Card record built from a CardInfoType name. In Show, TexasPoker and Show_AllIns games Jack,
/// Queen and King score 11, 12 and 13; in other games they score 10.
/// </summary>
public class CardBrief
{
	public CardInfoType cardInfoType;
	public CardType cardType;
	public CardPoints cardPoints;
	public Suit suit;
	public Rank rank;
	public int points;
	
	/// <summary>
	/// Sets only cardType and points; suit, rank and the enum fields keep their defaults.
	/// </summary>
	public CardBrief(CardType cardType, int points)
	{
		this.cardType = cardType;
		this.points = points;
	}
	
	public CardBrief(CardInfoType cardInfoType)
	{
		AssignCard(cardInfoType);
	}

	/// <summary>
	/// Parses the name case-insensitively. Any parse or assignment exception is swallowed, leaving
	/// the fields at their defaults.
	/// </summary>
	public CardBrief(string cardInfoType)
	{
		try
		{
			CardInfoType eCardInfoType = (CardInfoType)Enum.Parse(typeof(CardInfoType), cardInfoType, true);
			AssignCard(eCardInfoType);
		}
		catch (Exception)
		{
		}
	} // CardBrief

	public void AssignCard(CardInfoType cardInfoType, CardPoints cardPoints)
	{
		this.cardInfoType = cardInfoType;
		this.cardPoints = cardPoints;
		// cardType comes from the text before the first underscore. suit is that same numeric
		// value cast to Suit, so the two enums must share numbering.
		string[] split = cardInfoType.ToString().Split(new char[] { '_' });
		this.cardType = (CardType)Enum.Parse(typeof(CardType), split[0], true);
		this.suit = (Suit)cardType;

		// In these game types a CardPoints value outside Ace–King leaves points and rank as they
		// were.
		if (GlobalVariables.gameType == GameType.Show ||
		    GlobalVariables.gameType == GameType.TexasPoker || 
		    GlobalVariables.gameType == GameType.Show_AllIns)
		{
			switch (cardPoints)
			{
			case CardPoints.Ace: 	this.points = 1; 	rank = Rank.Ace; 	 break;
			case CardPoints.Two: 	this.points = 2; 	rank = Rank.Two; 	 break;
			case CardPoints.Three:	this.points = 3; 	rank = Rank.Three; 	 break;
			case CardPoints.Four: 	this.points = 4; 	rank = Rank.Four; 	 break;
			case CardPoints.Five: 	this.points = 5; 	rank = Rank.Five; 	 break;
			case CardPoints.Six: 	this.points = 6; 	rank = Rank.Six; 	 break;
			case CardPoints.Seven: 	this.points = 7; 	rank = Rank.Seven;	 break;
			case CardPoints.Eight: 	this.points = 8; 	rank = Rank.Eight;	 break;
			case CardPoints.Nine: 	this.points = 9; 	rank = Rank.Nine;	 break;
			case CardPoints.Ten: 	this.points = 10; 	rank = Rank.Ten;	 break;
			case CardPoints.Jack: 	this.points = 11; 	rank = Rank.Jack;	 break;
			case CardPoints.Queen: 	this.points = 12; 	rank = Rank.Queen;	 break;
			case CardPoints.King:	this.points = 13; 	rank = Rank.King;	 break;
			}
		}
		else
		{
			// Ten, the face cards and any other value score 10; rank is not assigned in this
			// branch.
			switch (cardPoints)
			{
			case CardPoints.Ace: this.points = 1; break;
			case CardPoints.Two: this.points = 2; break;
			case CardPoints.Three: this.points = 3; break;
			case CardPoints.Four: this.points = 4; break;
			case CardPoints.Five: this.points = 5; break;
			case CardPoints.Six: this.points = 6; break;
			case CardPoints.Seven: this.points = 7; break;
			case CardPoints.Eight: this.points = 8; break;
			case CardPoints.Nine: this.points = 9; break;
			default: this.points = 10; break;
			}
		}
	}

	public void AssignCard(CardInfoType cardInfoType)
	{
		this.cardInfoType = cardInfoType;
		string[] split = cardInfoType.ToString().Split(new char[] { '_' });
		this.cardType = (CardType)Enum.Parse(typeof(CardType), split[0], true);
		this.suit = (Suit)cardType;
		// GetCardPoints also sets rank as a side effect and returns the parsed CardPoints through
		// the out parameter.
		this.points = GetCardPoints(cardInfoType, out cardPoints);
	} // AssignCard
	
	protected int GetCardPoints(CardInfoType cardInfoType, out CardPoints newCardPoints)
	{
		string[] split = cardInfoType.ToString().Split(new char[] { '_' });
		// Split格式为HLJ_A , HLJ_2 以下划线为分割, [1]为截取出来的数字
		CardPoints cardPoints = CardPoints.None;
		
		try
		{
			// Parsed case-sensitively, unlike the prefix. A missing suffix (the IndexOutOfRange is
			// thrown inside the try) or an unknown one falls back to CardPoints.None.
			cardPoints = (CardPoints)Enum.Parse(typeof(CardPoints), split[1]);
		}
		catch (Exception)
		{
		}
		
		int points = this.GetCardPoints(cardPoints);
		newCardPoints = cardPoints;
		return points;
	} // GetCardPoints
	
	/// <summary>
	/// Returns the score for cardPoints and writes rank. For None, show games return 0 and other
	/// games return 10, and rank is left unchanged in both.
	/// </summary>
	protected int GetCardPoints(CardPoints cardPoints)
	{
		int cardPoint = 0; // 牌的值
		if (GlobalVariables.gameType == GameType.Show ||
		    GlobalVariables.gameType == GameType.TexasPoker || 
		    GlobalVariables.gameType == GameType.Show_AllIns)
		{
			switch (cardPoints)
			{
			case CardPoints.Ace: 	cardPoint = 1; 	rank = Rank.Ace; 	 break;
			case CardPoints.Two: 	cardPoint = 2; 	rank = Rank.Two; 	 break;
			case CardPoints.Three:	cardPoint = 3; 	rank = Rank.Three; 	 break;
			case CardPoints.Four: 	cardPoint = 4; 	rank = Rank.Four; 	 break;
			case CardPoints.Five: 	cardPoint = 5; 	rank = Rank.Five; 	 break;
			case CardPoints.Six: 	cardPoint = 6; 	rank = Rank.Six; 	 break;
			case CardPoints.Seven: 	cardPoint = 7; 	rank = Rank.Seven;	 break;
			case CardPoints.Eight: 	cardPoint = 8; 	rank = Rank.Eight;	 break;
			case CardPoints.Nine: 	cardPoint = 9; 	rank = Rank.Nine;	 break;
			case CardPoints.Ten: 	cardPoint = 10; rank = Rank.Ten;	 break;
			case CardPoints.Jack: 	cardPoint = 11; rank = Rank.Jack;	 break;
			case CardPoints.Queen: 	cardPoint = 12; rank = Rank.Queen;	 break;
			case CardPoints.King:	cardPoint = 13; rank = Rank.King;	 break;
			}
		}
		else
		{
			switch (cardPoints)
			{
			case CardPoints.Ace: 	cardPoint = 1; 	rank = Rank.Ace; 	 break;
			case CardPoints.Two: 	cardPoint = 2; 	rank = Rank.Two; 	 break;
			case CardPoints.Three:	cardPoint = 3; 	rank = Rank.Three; 	 break;
			case CardPoints.Four: 	cardPoint = 4; 	rank = Rank.Four; 	 break;
			case CardPoints.Five: 	cardPoint = 5; 	rank = Rank.Five; 	 break;
			case CardPoints.Six: 	cardPoint = 6; 	rank = Rank.Six; 	 break;
			case CardPoints.Seven: 	cardPoint = 7; 	rank = Rank.Seven;	 break;
			case CardPoints.Eight: 	cardPoint = 8; 	rank = Rank.Eight;	 break;
			case CardPoints.Nine: 	cardPoint = 9; 	rank = Rank.Nine;	 break;
			case CardPoints.Ten: 	cardPoint = 10; rank = Rank.Ten;	 break;
			case CardPoints.Jack: 	cardPoint = 10; rank = Rank.Jack;	 break;
			case CardPoints.Queen: 	cardPoint = 10; rank = Rank.Queen;	 break;
			case CardPoints.King:	cardPoint = 10; rank = Rank.King;	 break;
			default: 
				cardPoint = 10;
				break;
			}
		}
	
		return cardPoint;
	} // GetCardPoints
} // CardBrief
