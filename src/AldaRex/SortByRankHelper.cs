using System.Collections.Generic;

namespace AldaRex
{
	/// <summary>
	/// Sorts ranks, the highest first (the tie-break order of a hand).
	/// </summary>
	public class SortByRankHelper : IComparer<Rank>
	{
		public int Compare(Rank x, Rank y)
		{
			return y.CompareTo(x);
		}
	}
}
