/// <summary>
/// A card's suit for hand evaluation; cast from CardType, so the values match.
/// </summary>
public enum Suit
{
	Club,
	Diamond,
	Heart,
	Spade
}
