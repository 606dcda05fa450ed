using UnityEngine;

/// <summary>
/// The chat screen. Back returns to the menu it was opened from (GlobalVariables.lastMenu).
/// </summary>
public class Box_Chat : HUDBox
{
	private static Box_Chat s_Instance = null;

	public static Box_Chat instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_Chat)) as Box_Chat;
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
		MainMenuManager.instance.CreateBox(GlobalVariables.lastMenu);
	}
}
