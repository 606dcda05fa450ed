using System.Collections.Generic;

namespace AldaRex
{
	/// <summary>
	/// Sorts cards by their points, the highest first.
	/// </summary>
	public class SortByCardBriefScoresHelper : IComparer<CardBrief>
	{
		public int Compare(CardBrief x, CardBrief y)
		{
			return y.points.CompareTo(x.points);
		}
	}
}
