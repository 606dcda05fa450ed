using UnityEngine;

/// <summary>
/// The player's own seat at a table (avatar, bet, timer, chat bubble). Off the tables it is hidden:
/// the main menu hides it when it comes up.
/// </summary>
public class Box_MyAvater : HUDBox
{
	private static Box_MyAvater s_Instance = null;

	public static Box_MyAvater instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_MyAvater)) as Box_MyAvater;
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
}
