using Newtonsoft.Json.Linq;

namespace AldaRex
{
    /// <summary>
    /// One player's score entry on a boss fight leaderboard.
    /// </summary>
    public class PR_BossFightScore : PR_LeaderboardScore
    {
        public string boss_fight_id = string.Empty;

        public PR_BossFightScore()
        {
        }

        public PR_BossFightScore(JObject data)
        {
            SetData(data);
        }

        public override void SetData(JObject data)
        {
            base.SetData(data);
            boss_fight_id = PR_Utility.ParseString(data, "boss_fight_id", false);
        }
    }
}
