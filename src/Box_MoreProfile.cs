using UnityEngine;

/// <summary>
/// The "more" panel of the player's profile: the boxes opened from it (blocked players, player
/// search, clans, social, scratch cards) come back to it, and logging out closes it.
/// </summary>
public class Box_MoreProfile : HUDBox
{
	private static Box_MoreProfile s_Instance = null;

	public static Box_MoreProfile instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_MoreProfile)) as Box_MoreProfile;
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_MoreProfile object. \n You have to have exactly one Box_MoreProfile in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}
}
