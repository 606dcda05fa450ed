/// <summary>
/// Which scores a level leaderboard asks for (PR_LevelScore.GetScores / GetRanking).
/// </summary>
public enum ScoreType
{
	Global,
	Country,
	Friends,
	Facebook,
}
