using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex
{
    /// <summary>
    /// A tournament leaderboard and its requests: the list, taking part and leaving, the player's
    /// rank, adding scores and a page of the scores.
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
        /// A page of the running tournaments.
        /// </summary>
        public static void GetTournaments(string country_code, int page_index = 0, int count_per_page = 10, Func<WWW, int> callbackFunction = null)
        {
            Hashtable data = new Hashtable();
            PR_Resource.AddAppDetails(ref data);
            data.Add("country_code", country_code);
            data.Add("page_index", page_index);
            data.Add("count_per_page", count_per_page);
            PR_Resource.Get("/tournaments", data, callbackFunction);
        }

        /// <summary>
        /// The session's player takes part; the answer holds the tournament and the player.
        /// </summary>
        public static void Participate(string tournament_id, Func<WWW, int> callbackFunction = null)
        {
            Post("/tournament/participate", tournament_id, callbackFunction);
        }

        /// <summary>
        /// The session's player leaves; the answer holds the tournament and the player.
        /// </summary>
        public static void LeaveTournament(string tournament_id, Func<WWW, int> callbackFunction = null)
        {
            Post("/tournament/quit", tournament_id, callbackFunction);
        }

        /// <summary>
        /// The session's player's score, rank and the number of ranked players.
        /// </summary>
        public static void GetPlayerRank(string tournament_id, Func<WWW, int> callbackFunction = null)
        {
            Hashtable data = new Hashtable();
            PR_Resource.AddAppDetails(ref data);
            data.Add("tournament_id", tournament_id);
            PR_Resource.Get("/tournament/rankings", data, callbackFunction);
        }

        /// <summary>
        /// Adds scores_to_add to a player's score (the session's player when player_id is empty).
        /// Without a logged-in player nothing is sent, as with the clan war scores.
        /// </summary>
        public static void AddScores(string tournament_id, string player_id, string country_code, string game_type, int scores_to_add, bool check_participate, Func<WWW, int> callbackFunction = null)
        {
            if (string.IsNullOrEmpty(PR_Player.ID))
            {
                Debug.Log("Need to login to post the scores.");
                return;
            }
            Hashtable data = new Hashtable();
            PR_Resource.AddAppDetails(ref data);
            data.Add("tournament_id", tournament_id);
            data.Add("player_id", player_id);
            data.Add("country_code", country_code);
            data.Add("game_type", game_type);
            data.Add("scores_to_add", scores_to_add);
            data.Add("check_participate", check_participate);
            PR_Resource.Post("/tournament/scores/add", data, callbackFunction);
        }

        static void Post(string path, string tournament_id, Func<WWW, int> callbackFunction)
        {
            Hashtable data = new Hashtable();
            PR_Resource.AddAppDetails(ref data);
            data.Add("tournament_id", tournament_id);
            PR_Resource.Post(path, data, callbackFunction);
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
