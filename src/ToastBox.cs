using UnityEngine;

/// <summary>
/// A short note at the bottom of the screen that goes away by itself after fShowTime seconds.
/// </summary>
public class ToastBox : HUDBox
{
	public FontSelector txtMessage;
	public float fShowTime = 2f;

	private static ToastBox s_Instance = null;

	// the scene's toast; a scene without one gets one
	public static ToastBox instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(ToastBox)) as ToastBox;
				if (s_Instance == null)
					s_Instance = new GameObject("ToastBox").AddComponent<ToastBox>();
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public void Show(string message, bool bIsLocalizationText = false)
	{
		txtMessage.SetText(message, bIsLocalizationText);
		Debug.Log("Toast: " + txtMessage.Text);
		Show();
		CancelInvoke("Hide");
		Invoke("Hide", fShowTime);
	}
}
