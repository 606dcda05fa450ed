using UnityEngine;

/// <summary>
/// The latest chat messages, shown on the main menu while it is up.
/// </summary>
public class Box_ChatMessages : HUDBox
{
	private static Box_ChatMessages s_Instance = null;

	public static Box_ChatMessages instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_ChatMessages)) as Box_ChatMessages;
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
