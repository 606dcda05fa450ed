/// <summary>
/// What a bet of the roulette table covers: one number, the red or the black numbers, or one of the
/// three columns (GlobalVariables' twoToOne lists).
/// </summary>
public enum RouletteBetType
{
	Number,
	Red,
	Black,
	TwoToOne01,
	TwoToOne02,
	TwoToOne03
}
