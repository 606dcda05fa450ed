using UnityEngine;

/// <summary>
/// The connection mark of a table: shown once the player sits.
/// </summary>
public class Box_InternetSignal : HUDBox
{
	private static Box_InternetSignal s_Instance = null;

	public static Box_InternetSignal instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_InternetSignal)) as Box_InternetSignal;
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_InternetSignal object. \n You have to have exactly one Box_InternetSignal in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}
}
