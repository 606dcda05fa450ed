using UnityEngine;

/// <summary>
/// How the leaderboards work: the rules and prizes, opened from the leaderboards' info button.
/// </summary>
public class Box_LeaderboardInfo : HUDBox
{
	private static Box_LeaderboardInfo s_Instance = null;

	public static Box_LeaderboardInfo instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_LeaderboardInfo)) as Box_LeaderboardInfo;
				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	public static Box_LeaderboardInfo Instance
	{
		get { return instance; }
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}
}
