/// <summary>
/// The sound effects, loaded by GameResources from Resources/MusicAndSFXs/SFXs/&lt;name&gt;; Count is the
/// size of the table.
/// </summary>
public enum SFXType
{
	SFX_Click,
	SFX_PopupOpen,
	SFX_Won,
	SFX_Lost,
	SFX_DiceRolling,
	SFX_RouletteWheel,
	SFX_RouletteChipAdded,
	SFX_Slot_CoinOut,
	Count
}
