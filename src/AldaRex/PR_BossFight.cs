using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex
{
    /// <summary>
    /// A boss fight leaderboard and the request for its scores.
    /// </summary>
    public class PR_BossFight : PR_Leaderboard
    {
        public PR_BossFight()
        {
        }

        public PR_BossFight(JObject data) : base(data)
        {
        }

        /// <summary>
        /// A page of the scores, highest first (optionally of one country).
        /// </summary>
        public static void LoadLeaderboard(string boss_fight_id, string country_code, int page_index = 0, int count_per_page = 10, Func<WWW, int> callbackFunction = null)
        {
            Hashtable data = new Hashtable();
            PR_Resource.AddAppDetails(ref data);
            data.Add("boss_fight_id", boss_fight_id);
            data.Add("country_code", country_code);
            data.Add("page_index", page_index);
            data.Add("count_per_page", count_per_page);
            PR_Resource.Get("/boss_fight/scores", data, callbackFunction);
        }
    }
}
