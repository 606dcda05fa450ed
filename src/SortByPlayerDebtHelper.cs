using System.Collections.Generic;

/// <summary>
/// Sorts round debts, the highest first.
/// </summary>
public class SortByPlayerDebtHelper : IComparer<PlayerDebt>
{
	public int Compare(PlayerDebt x, PlayerDebt y)
	{
		return y.debt.CompareTo(x.debt);
	}
}
