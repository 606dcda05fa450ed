using System.Collections.Generic;

namespace AldaRex
{
	/// <summary>
	/// Sorts Bu Gyi hands, the best first: the higher total hand value, then the rank orders.
	/// </summary>
	public class SortByBuGyiHandComparerDescending : IComparer<BuGyiHandComparer>
	{
		public int Compare(BuGyiHandComparer x, BuGyiHandComparer y)
		{
			if (x.IsWon(y)) return -1;
			if (y.IsWon(x)) return 1;
			return 0;
		}
	}
}
