/*
 * A singleton that creates itself when needed and keeps counters of tracked player actions for the
 * current run. Each Add method increases its counter and logs the new total. The counters are
 * plain public fields held in memory; they start at zero for every new instance.
 */
using UnityEngine;

/// <summary>
/// Counts what the player does that the game keeps track of (shares, invites, game sessions) and
/// logs each.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
	private static AnalyticsManager s_Instance = null;

	public static AnalyticsManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(AnalyticsManager)) as AnalyticsManager;
				if (s_Instance == null)
					s_Instance = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public int shareOnFacebookCount = 0;
	public int facebookFriendsInvitedCount = 0;
	public int playGameSessionCount = 0;

	public void AddShareOnFacebook()
	{
		shareOnFacebookCount++;
		Debug.Log("Analytics: share on Facebook " + shareOnFacebookCount);
	}

	public void AddFacebookFriendsInvited()
	{
		facebookFriendsInvitedCount++;
		Debug.Log("Analytics: Facebook friends invited " + facebookFriendsInvitedCount);
	}

	public void AddPlayGameSession()
	{
		playGameSessionCount++;
		Debug.Log("Analytics: game session " + playGameSessionCount);
	}
}
