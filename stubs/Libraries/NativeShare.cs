// Stand-in for NativeShare (yasirkula), which opens the phone's share sheet: Share() logs what would be shared;
// no app is chosen here, so nothing is sent anywhere.
using UnityEngine;

public class NativeShare
{
	string subject = string.Empty;
	string text = string.Empty;

	public NativeShare SetSubject(string subject) { this.subject = subject; return this; }
	public NativeShare SetText(string text) { this.text = text; return this; }

	public void Share()
	{
		Debug.Log("NativeShare: share sheet opened, subject \"" + subject + "\", text \"" + text + "\"; nothing shared");
	}
}
