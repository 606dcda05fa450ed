using UnityEngine;

/// <summary>
/// The table's card area, shown once the player is seated in a room.
/// </summary>
public class Box_Cards : HUDBox
{
	private static Box_Cards s_Instance = null;

	public static Box_Cards instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_Cards)) as Box_Cards;
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_Cards object. \n You have to have exactly one Box_Cards in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}
}
