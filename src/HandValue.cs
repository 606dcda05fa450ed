/// <summary>
/// A poker hand's category (the HandValue player property, stored by name), weakest first.
/// TwoPair is the same value as TwoPairs.
/// </summary>
public enum HandValue
{
	HighCard,
	OnePair,
	TwoPairs,
	TwoPair = TwoPairs,
	ThreeOfAKind,
	Straight,
	Flush,
	FullHouse,
	FourOfAKind,
	StraightFlush,
	RoyalFlush
}
