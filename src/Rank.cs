/// <summary>
/// A card's rank for poker comparisons: Two (2) .. Ace (14), compared with &lt; and &gt;.
/// </summary>
public enum Rank
{
	Two = 2,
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
	King,
	Ace
}
