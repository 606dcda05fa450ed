/// <summary>
/// A Bu Gyi hand's category (the BuGyiHandValue player property, stored by name), weakest first.
/// </summary>
public enum BuGyiHandValue
{
	HighCard,
	Normal,
	BuSoon,
	BuPaa,
	Pong,
	BuGyi,
	BuLay
}
