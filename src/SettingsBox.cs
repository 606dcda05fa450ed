using UnityEngine;

/// <summary>
/// The settings. The main menu closes while it is open; back brings the main menu back.
/// </summary>
public class SettingsBox : HUDBox
{
	private static SettingsBox s_Instance = null;

	public static SettingsBox instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(SettingsBox)) as SettingsBox;
				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	protected override void onBack()
	{
		Hide();
		MainMenuManager.instance.CreateBox(MenuType.MainMenu);
	}
}
