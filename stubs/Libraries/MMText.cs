// Replacement of MMText (Lordatec), a Myanmar text display helper for Unity's text renderer: processText gives
// the string to put in a Text. Nothing is drawn here and Text keeps characters, so the text is returned as given.
namespace Lordatec.MMText
{
	public class MMText
	{
		public static string processText(string text, int mode, bool unicode, bool wrap)
		{
			return text;
		}
	}
}
