using System.Collections.Generic;

namespace AldaRex
{
	/// <summary>
	/// Sorts poker hands, the best first: the higher total hand value, then the rank orders.
	/// </summary>
	public class SortByPokerHandComparerDescending : IComparer<PokerHandComparer>
	{
		public int Compare(PokerHandComparer x, PokerHandComparer y)
		{
			if (x.IsWon(y)) return -1;
			if (y.IsWon(x)) return 1;
			return 0;
		}
	}
}
