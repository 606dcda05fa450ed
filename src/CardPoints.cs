/// <summary>
/// A card's face as the card names spell it ("Club_Ace"); the value is the face number (Ace 1 .. King 13),
/// which indexes the card sprites (value - 1).
/// </summary>
public enum CardPoints
{
	None = 0,
	Ace = 1,
	Two,
	Three,
	Four,
	Five,
	Six,
	Seven,
	Eight,
	Nine,
	Ten,
	Jack,
	Queen,
	King
}
