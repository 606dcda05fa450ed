using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex
{
    /// <summary>
    /// A boss fight: the boss's (the dealer's) money, what a player can take from it, and the
    /// requests for the current fight and its scores.
    /// </summary>
    public class PR_BossFight : PR_Leaderboard
    {
        public int dealer_credits = 0;
        public int dealer_gems = 0;

        public PR_BossFight()
        {
        }

        public PR_BossFight(JObject data) : base(data)
        {
        }

        public override void SetData(JObject data)
        {
            base.SetData(data);
            dealer_credits = PR_Utility.ParseInt(data, "dealer_credits");
            dealer_gems = PR_Utility.ParseInt(data, "dealer_gems");
        }

        /// <summary>
        /// The first running boss fight (optionally of one country).
        /// </summary>
        public static void GetFirstBossFight(string country_code, Func<WWW, int> callbackFunction = null)
        {
            Hashtable data = new Hashtable();
            PR_Resource.AddAppDetails(ref data);
            data.Add("country_code", country_code);
            PR_Resource.Get("/boss_fight/first", data, callbackFunction);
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
