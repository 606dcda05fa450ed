using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex
{
    /// <summary>
    /// A tournament leaderboard and the request for its scores.
    /// </summary>
    public class PR_Tournament : PR_Leaderboard
    {
        public PR_Tournament()
        {
        }

        public PR_Tournament(JObject data) : base(data)
        {
        }

        /// <summary>
        /// A page of the scores, highest first (optionally of one country).
        /// </summary>
        public static void LoadLeaderboard(string tournament_id, string country_code, int page_index = 0, int count_per_page = 10, Func<WWW, int> callbackFunction = null)
        {
            Hashtable data = new Hashtable();
            PR_Resource.AddAppDetails(ref data);
            data.Add("tournament_id", tournament_id);
            data.Add("country_code", country_code);
            data.Add("page_index", page_index);
            data.Add("count_per_page", count_per_page);
            PR_Resource.Get("/tournament/scores", data, callbackFunction);
        }
    }
}
