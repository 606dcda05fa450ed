using UnityEngine;

/// <summary>
/// Help and customer service: where to reach the game's team (its Facebook page).
/// </summary>
public class Box_CustomerService : HUDBox
{
	private static Box_CustomerService s_Instance = null;

	public static Box_CustomerService instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_CustomerService)) as Box_CustomerService;
				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	public static Box_CustomerService Instance
	{
		get { return instance; }
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	/// <summary>
	/// The game's Facebook page, opened as fb://page/<id>.
	/// </summary>
	public string facebookPageID = "000000000000000";

	public string GetFacebokPageID()
	{
		return facebookPageID;
	}
}
