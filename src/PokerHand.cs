using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Poker hand evaluation for Show and Texas Poker. A hand's scores are (int)HandValue * 100 plus the rank
/// that decides the category (the pair, the straight's top card ...), so a better hand always scores
/// higher; equal scores are settled by PokerHandComparer on the rank orders.
/// </summary>
public class PokerHand
{
	public PokerHand()
	{
	}

	public static PokerHandComparer CreatePokerHand(string userID, string playerID, List<CardBrief> cards)
	{
		PokerHand hand = new PokerHand();
		List<Rank> straightIndex;
		List<Rank> flushIndex;
		int scores = 0;
		HandValue handValue = HandValue.HighCard;
		if (cards.Count >= 5)
		{
			handValue = hand.EvaluateHand(cards.Take(5).ToList(), out straightIndex, out flushIndex, out scores);
		}
		else
		{
			Rank highestRank;
			handValue = hand.EvaluateHand(cards, out scores, out highestRank, true);
		}

		List<Rank> twoPairsRankOrder = new List<Rank>();
		if (handValue == HandValue.TwoPairs)
		{
			twoPairsRankOrder = GroupRanks(cards).Where(g => g.Value == 2).Select(g => g.Key).ToList();
		}
		return new PokerHandComparer(userID, playerID, scores, handValue, RankOrders(cards), twoPairsRankOrder);
	}

	/// <summary>Five cards: every category, straights (Ace low or high) and flushes included.</summary>
	public HandValue EvaluateHand(List<CardBrief> cards, out List<Rank> straightIndex, out List<Rank> flushIndex, out int scores)
	{
		straightIndex = new List<Rank>();
		flushIndex = new List<Rank>();

		List<KeyValuePair<Rank, int>> groups = GroupRanks(cards);
		bool flush = cards.Count == 5 && cards.All(c => c.suit == cards[0].suit);
		if (flush)
		{
			flushIndex = cards.Select(c => c.rank).OrderByDescending(r => r).ToList();
		}
		Rank straightHigh;
		bool straight = IsStraight(cards, out straightHigh);
		if (straight)
		{
			straightIndex = cards.Select(c => c.rank).OrderByDescending(r => r).ToList();
			if (straightHigh == Rank.Five)
			{
				// the Ace plays low
				straightIndex.Remove(Rank.Ace);
				straightIndex.Add(Rank.Ace);
			}
		}

		HandValue handValue;
		Rank deciding = groups.Count > 0 ? groups[0].Key : Rank.Two;
		if (straight && flush)
		{
			handValue = straightHigh == Rank.Ace ? HandValue.RoyalFlush : HandValue.StraightFlush;
			deciding = straightHigh;
		}
		else if (groups.Count > 0 && groups[0].Value == 4)
			handValue = HandValue.FourOfAKind;
		else if (groups.Count > 1 && groups[0].Value == 3 && groups[1].Value == 2)
			handValue = HandValue.FullHouse;
		else if (flush)
			handValue = HandValue.Flush;
		else if (straight)
		{
			handValue = HandValue.Straight;
			deciding = straightHigh;
		}
		else
			handValue = GroupHandValue(groups);

		scores = (int)handValue * 100 + (int)deciding;
		return handValue;
	}

	/// <summary>
	/// Fewer than five cards (a hand still being dealt): pairs, three and four of a kind only; five cards or more
	/// (Texas Poker's hole and community cards): the best five. highestRank is the rank that decides the
	/// category. bFinal counts every card (the whole hand).
	/// </summary>
	public HandValue EvaluateHand(List<CardBrief> cards, out int scores, out Rank highestRank, bool bFinal)
	{
		if (cards.Count >= 5)
		{
			List<CardBrief> bestCards;
			List<Rank> straightIndex;
			List<Rank> flushIndex;
			HandValue value = EvaluatePokerHands(cards, out bestCards, out straightIndex, out flushIndex, out scores);
			highestRank = straightIndex.Count > 0 ? straightIndex[0] : GroupRanks(bestCards)[0].Key;
			return value;
		}

		List<KeyValuePair<Rank, int>> groups = GroupRanks(cards);
		highestRank = groups.Count > 0 ? groups[0].Key : Rank.Two;
		HandValue handValue = GroupHandValue(groups);
		if (groups.Count > 1 && groups[0].Value == 3 && groups[1].Value >= 2)
			handValue = HandValue.FullHouse;
		scores = groups.Count > 0 ? (int)handValue * 100 + (int)highestRank : 0;
		return handValue;
	}

	/// <summary>The best five of (up to) seven cards; bestCards are those five.</summary>
	public HandValue EvaluatePokerHands(List<CardBrief> cards, out List<CardBrief> bestCards, out List<Rank> straightIndex, out List<Rank> flushIndex, out int scores)
	{
		bestCards = new List<CardBrief>(cards);
		straightIndex = new List<Rank>();
		flushIndex = new List<Rank>();
		scores = -1;
		HandValue best = HandValue.HighCard;
		if (cards.Count < 5)
		{
			Rank highestRank;
			return EvaluateHand(cards, out scores, out highestRank, true);
		}

		List<Rank> bestOrder = null;
		foreach (List<CardBrief> five in Combinations(cards, 5))
		{
			List<Rank> s, f;
			int sc;
			HandValue value = EvaluateHand(five, out s, out f, out sc);
			List<Rank> order = RankOrders(five);
			if (sc > scores || (sc == scores && CompareOrders(order, bestOrder) > 0))
			{
				scores = sc;
				best = value;
				bestCards = five;
				bestOrder = order;
				straightIndex = s;
				flushIndex = f;
			}
		}
		return best;
	}

	static HandValue GroupHandValue(List<KeyValuePair<Rank, int>> groups)
	{
		if (groups.Count == 0)
			return HandValue.HighCard;
		if (groups[0].Value == 4)
			return HandValue.FourOfAKind;
		if (groups[0].Value == 3)
			return HandValue.ThreeOfAKind;
		if (groups[0].Value == 2)
			return groups.Count > 1 && groups[1].Value == 2 ? HandValue.TwoPairs : HandValue.OnePair;
		return HandValue.HighCard;
	}

	// ranks with their counts, the biggest group first, then the higher rank
	static List<KeyValuePair<Rank, int>> GroupRanks(List<CardBrief> cards)
	{
		return cards.GroupBy(c => c.rank)
			.Select(g => new KeyValuePair<Rank, int>(g.Key, g.Count()))
			.OrderByDescending(g => g.Value).ThenByDescending(g => g.Key).ToList();
	}

	// every card's rank, the biggest group first (for tie breaks)
	static List<Rank> RankOrders(List<CardBrief> cards)
	{
		List<Rank> order = new List<Rank>();
		foreach (KeyValuePair<Rank, int> g in GroupRanks(cards))
		{
			for (int i = 0; i < g.Value; i++)
				order.Add(g.Key);
		}
		return order;
	}

	static int CompareOrders(List<Rank> a, List<Rank> b)
	{
		if (b == null)
			return 1;
		for (int i = 0; i < a.Count && i < b.Count; i++)
		{
			if (a[i] != b[i])
				return a[i] > b[i] ? 1 : -1;
		}
		return 0;
	}

	static bool IsStraight(List<CardBrief> cards, out Rank high)
	{
		high = Rank.Two;
		if (cards.Count != 5)
			return false;
		List<int> ranks = cards.Select(c => (int)c.rank).Distinct().OrderBy(r => r).ToList();
		if (ranks.Count != 5)
			return false;
		if (ranks[4] - ranks[0] == 4)
		{
			high = (Rank)ranks[4];
			return true;
		}
		// A, 2, 3, 4, 5
		if (ranks[4] == (int)Rank.Ace && ranks[0] == (int)Rank.Two && ranks[3] == (int)Rank.Five)
		{
			high = Rank.Five;
			return true;
		}
		return false;
	}

	static IEnumerable<List<CardBrief>> Combinations(List<CardBrief> cards, int count)
	{
		int n = cards.Count;
		int[] idx = Enumerable.Range(0, count).ToArray();
		while (true)
		{
			yield return idx.Select(i => cards[i]).ToList();
			int k = count - 1;
			while (k >= 0 && idx[k] == n - count + k)
				k--;
			if (k < 0)
				yield break;
			idx[k]++;
			for (int j = k + 1; j < count; j++)
				idx[j] = idx[j - 1] + 1;
		}
	}
}
