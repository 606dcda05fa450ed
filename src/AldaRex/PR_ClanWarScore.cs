/*
 * Leaderboard score entry for a clan war. SetData lets PR_LeaderboardScore fill the common score
 * fields, then reads the war id, the clan id and the clan object from the same JSON.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldaRex
{
    public class PR_ClanWarScore : PR_LeaderboardScore
    {
        public string clan_war_id = string.Empty;
        public string clan_id = string.Empty;
        public JObject clan = new JObject();

        public PR_ClanWarScore()
        {
        }

        public PR_ClanWarScore(JObject data)
        {
            SetData(data);
        }

        public override void SetData(JObject data)
        {
            base.SetData(data);

            clan_war_id = PR_Utility.ParseString(data, "clan_war_id", false);
            clan_id = PR_Utility.ParseString(data, "clan_id", false);
            clan = PR_Utility.ParseHashtable(data, "clan");
        }
    }
}
