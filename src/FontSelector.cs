using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label of the game's UI framework. SetText shows a text as given or, with bLocalise, the text of
/// that id in the current language (or the language named); bUpperCase shows it in capitals.
/// </summary>
public class FontSelector : MonoBehaviour
{
	public Text txt;

	public string Text
	{
		get { return txt.text; }
		set { txt.text = value; }
	}

	public void SetText(string text, bool bLocalise = false, ELanguage language = ELanguage.None, bool bUpperCase = false)
	{
		if (bLocalise)
		{
			text = Localisation.instance.GetText(text, language);
		}
		if (bUpperCase && text != null)
		{
			text = text.ToUpper();
		}
		txt.text = text;
	}
}
