/// <summary>
/// A card's suit as the card names spell it ("Club_Ace"). Club..Spade index the per-suit counters
/// (int[4]); None marks no suit yet.
/// </summary>
public enum CardType
{
	Club,
	Diamond,
	Heart,
	Spade,
	None
}
