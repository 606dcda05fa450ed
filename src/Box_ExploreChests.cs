using UnityEngine;

/// <summary>
/// The rewards chests. Back returns to the menu it was opened from (GlobalVariables.lastMenu).
/// </summary>
public class Box_ExploreChests : HUDBox
{
	private static Box_ExploreChests s_Instance = null;

	public static Box_ExploreChests instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_ExploreChests)) as Box_ExploreChests;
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
