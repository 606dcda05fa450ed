/// <summary>
/// The games the client offers (GlobalVariables.gameType). Not PhotonEnums.GameType, which holds the
/// room property strings.
/// </summary>
public enum GameType
{
	ShanKoeMee,
	Blackjack,
	KoeMee,
	BuuGyi,
	Show,
	Show_AllIns,
	TexasPoker,
	TexasPoker_AllIns,
	DiceTraditional,
	DiceInternational,
	Slot,
	Roulette
}
