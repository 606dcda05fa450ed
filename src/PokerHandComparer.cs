/*
 * Holds one player's evaluated hand and decides whether it beats another, by total score first and
 * then by rank lists.
 */
using System;
using System.Collections.Generic;

public class PokerHandComparer
{
	public string userID = string.Empty;
	public string playerID = string.Empty;
	public int totalHandVal = 0;
	public HandValue handValue = HandValue.HighCard;
	public List<Rank> rankOrders = new List<Rank>();
	public List<Rank> twoPairsRankOrder = new List<Rank>();

	/// <summary>
	/// Casts the BuGyi category to HandValue by numeric value. twoPairsRankOrder stays empty, so
	/// IsWon skips the two-pair step for these hands.
	/// </summary>
	public PokerHandComparer(string userID, string playerID, int totalHandVal, BuGyiHandValue handValue, List<Rank> rankOrders)
	{
		this.userID = userID;
		this.playerID = playerID;
		this.totalHandVal = totalHandVal;
		this.handValue = (HandValue)handValue;
		this.rankOrders = rankOrders.ConvertAll(rank => rank);
	}

	// poker的
	public PokerHandComparer(string userID, string playerID, int totalHandVal, HandValue handValue, List<Rank> rankOrders, List<Rank> twoPairsRankOrder)
	{
		this.userID = userID;
		this.playerID = playerID;
		this.totalHandVal = totalHandVal;
		this.handValue = handValue;
		this.rankOrders = rankOrders.ConvertAll(rank => rank);
		this.twoPairsRankOrder = twoPairsRankOrder.ConvertAll(rank => rank);
	}

	/// <summary>
	/// A higher totalHandVal wins. On a tie, a TwoPairs hand compares twoPairsRankOrder first, then
	/// rankOrders is compared position by position up to the shorter list. A full tie returns false
	/// for both sides.
	/// </summary>
	public bool IsWon(PokerHandComparer y)
	{
		if (this.totalHandVal > y.totalHandVal) return true;
		if (this.totalHandVal < y.totalHandVal) return false;

		// Only this hand's category is checked; if the pair ranks all tie, comparison falls
		// through to rankOrders.
		if (this.handValue == HandValue.TwoPairs)
		{
			for (int i = 0; i < this.twoPairsRankOrder.Count; i++)
			{
				if (i < twoPairsRankOrder.Count && i < y.twoPairsRankOrder.Count)
				{
					if (twoPairsRankOrder[i] > y.twoPairsRankOrder[i])
						return true;
					else if (twoPairsRankOrder[i] < y.twoPairsRankOrder[i])
						return false;
				}
			}
		}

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

} // PokerHandComparer
