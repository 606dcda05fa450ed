/// <summary>
/// A stake of the lobby as a room is matched on it: the locale of the rooms it joins.
/// </summary>
public class BetAmountItem
{
	public string locale = string.Empty;
}
