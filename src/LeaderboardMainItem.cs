using UnityEngine;
using AldaRex;

/// <summary>
/// One leaderboard (tournament, clan war or boss fight) on the leaderboards list: its title.
/// </summary>
public class LeaderboardMainItem : MonoBehaviour
{
	public FontSelector txtTitle;

	[System.NonSerialized]
	public PR_Leaderboard leaderboard;

	public void Initialise(PR_Leaderboard leaderboard)
	{
		this.leaderboard = leaderboard;
		txtTitle.SetText(leaderboard.localised_title, false);
	}

	public void DeSpawn()
	{
		SpawnManager.instance.DeSpawn(this);
	}
}
