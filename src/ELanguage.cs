/// <summary>
/// Languages of the localised texts. None means "the current language" (or no translation) where a
/// caller passes it to FontSelector.SetText.
/// </summary>
public enum ELanguage
{
	None,
	English,
	Myanmar,
	MyanmarOriginal,
	Myanmar_Zawgyi
}
