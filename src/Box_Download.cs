using UnityEngine;

/// <summary>
/// Offers the newer build of the application that the server announced.
/// </summary>
public class Box_Download : HUDBox
{
	private static Box_Download s_Instance = null;

	public static Box_Download instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_Download)) as Box_Download;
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
