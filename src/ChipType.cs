/// <summary>
/// The chip kinds ChipsManager puts on the table: 1000, 5000 and 10000 credits.
/// </summary>
public enum ChipType
{
	Hundred,
	FiveHundreds,
	OneThousand
}
