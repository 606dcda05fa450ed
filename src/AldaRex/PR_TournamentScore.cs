/*
 * A leaderboard score that also records which tournament it belongs to. SetData lets the base
 * class read the shared score fields first, then adds tournament_id, which stays empty when the
 * key is absent.
 */
using Newtonsoft.Json.Linq;

namespace AldaRex
{
    /// <summary>
    /// One player's score entry on a tournament leaderboard.
    /// </summary>
    public class PR_TournamentScore : PR_LeaderboardScore
    {
        public string tournament_id = string.Empty;

        public PR_TournamentScore()
        {
        }

        public PR_TournamentScore(JObject data)
        {
            SetData(data);
        }

        public override void SetData(JObject data)
        {
            base.SetData(data);
            tournament_id = PR_Utility.ParseString(data, "tournament_id", false);
        }
    }
}
