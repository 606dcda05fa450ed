using UnityEngine;
using AldaRex;

/// <summary>
/// One row of a leaderboard: the place (rank from 0, shown from 1), the player's name and score.
/// </summary>
public class LeaderboardItem : MonoBehaviour
{
	public FontSelector txtRank;
	public FontSelector txtName;
	public FontSelector txtScore;

	[System.NonSerialized]
	public PR_Player player;
	[System.NonSerialized]
	public int rank;

	/// <summary>
	/// A player ranked by one of their custom_data fields (e.g. "gift_points").
	/// </summary>
	public void Initialise(int rank, PR_Player player, string custom_data_field)
	{
		this.rank = rank;
		this.player = player;
		txtRank.SetText((rank + 1).ToString(), false);
		txtName.SetText(player.name, false);
		txtScore.SetText(PR_Utility.ParseInt(player.custom_data, custom_data_field).ToString(), false);
	}

	/// <summary>
	/// A score on a tournament, clan war or boss fight leaderboard.
	/// </summary>
	public void Initialise(int rank, PR_LeaderboardScore score)
	{
		this.rank = rank;
		txtRank.SetText((rank + 1).ToString(), false);
		txtName.SetText(score.player_name, false);
		txtScore.SetText(score.score.ToString(), false);
	}

	/// <summary>
	/// Takes the row off its list, back to the pool.
	/// </summary>
	public void DeSpawn()
	{
		SpawnManager.instance.DeSpawn(this);
	}
}
