using System.Collections.Generic;
using AldaRex;

/// <summary>
/// Sorts chat lines by the time they were written, the oldest first (the newest ends at the bottom).
/// </summary>
public class SortByDateHelper : IComparer<PR_ChatMessage>
{
	public int Compare(PR_ChatMessage x, PR_ChatMessage y)
	{
		return x.created_at.CompareTo(y.created_at);
	}
}
