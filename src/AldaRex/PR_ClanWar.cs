/*
 * Client calls for clan wars, sent to a server through PR_Resource. Each public static method
 * creates a throwaway PR_ClanWar and forwards to its matching instance method. That method builds
 * a Hashtable starting from the app details PR_Resource.AddAppDetails adds, appends its own
 * fields, and sends it with PR_Resource.Get or Post to a fixed path. The reply goes to the
 * caller's callback or, if none was given, to callBackDefault. An instance can also hold one clan
 * war's data, filled from JSON by SetData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldaRex
{
    public class PR_ClanWar : PR_Leaderboard
    {
        /// <summary>
        /// Names of the clans in this war, read from the JSON "clans" array by SetData; it starts
        /// empty, so code reading it before SetData sees no entries.
        /// </summary>
        public List<string> clans = new List<string>();

        /// <summary>
        /// Empty constructor used by Clone and by every static wrapper, which only need an instance
        /// to reach the request methods.
        /// </summary>
        public PR_ClanWar()
        {
  
        }

        public PR_ClanWar(JObject data)
        {
            SetData(data);
        }

        public override void SetData(JObject data)
        {
            // PR_Leaderboard fills the fields it handles first; only the clans list is specific to
            // clan wars.
            base.SetData(data);

            // Each array element is converted to a string, and the list is replaced rather than
            // appended to.
            clans = PR_Utility.ParseArray(data, "clans").ToObject<List<string>>();
        }

        /// <summary>
        /// Copies only the four identifying fields; clans and any other field set by SetData keep
        /// their defaults in the copy, so the result names the same war without its full data.
        /// </summary>
        public PR_ClanWar Clone()
        {
            return new PR_ClanWar()
            {
                my_id = my_id,
                slug = slug,
                type = type,
                secondary_type = secondary_type,
            };
        }

        /// <summary>
        /// The instance created in each wrapper below is discarded after the call, so the reply
        /// reaches the caller only through the callback.
        /// </summary>
        public static void Participate(string clan_war_id, Func<UnityEngine.WWW, int> callbackFunction = null)
        {
            new PR_ClanWar().ParticipateInternal(clan_war_id, callbackFunction);
        }

        public static void LeaveClanWar(string clan_war_id, Func<UnityEngine.WWW, int> callbackFunction = null)
        {
            new PR_ClanWar().LeaveClanWarInternal(clan_war_id, callbackFunction);
        }

        public static void CheckClanWar(string clan_war_id, Func<UnityEngine.WWW, int> callbackFunction = null)
        {
            new PR_ClanWar().CheckClanWarsInternal(clan_war_id, callbackFunction);
        }

        public static void GetClanWars(string country_code, int page_index = 0, int count_per_page = 10, Func<UnityEngine.WWW, int> callbackFunction = null)
        {
            new PR_ClanWar().GetClanWarsInternal(country_code, page_index, count_per_page, callbackFunction);
        }

        public static void UpdateClanWarMembers(string clan_war_id, Func<UnityEngine.WWW, int> callbackFunction = null)
        {
            new PR_ClanWar().UpdateClanWarMembersInternal(clan_war_id, callbackFunction);
        }

        public static void AddScores(string clan_war_id, string player_id, string country_code, string game_type, int scores_to_add, bool check_participate, Func<UnityEngine.WWW, int> callbackFunction = null)
        {
            new PR_ClanWar().AddScoresInternal(clan_war_id, player_id, country_code, game_type, scores_to_add, check_participate, callbackFunction);
        }

        public static void UpdateScores(string clan_war_id, string country_code, string game_type, int scores_to_update, bool bForce, bool check_participate, Func<UnityEngine.WWW, int> callbackFunction = null)
        {
            new PR_ClanWar().UpdateScoresInternal(clan_war_id, country_code, game_type, scores_to_update, bForce, check_participate, callbackFunction);
        }

        public static void LoadLeaderboard(string clan_war_id, string country_code, int page_index = 0, int count_per_page = 10, Func<UnityEngine.WWW, int> callbackFunction = null)
        {
            new PR_ClanWar().LoadLeaderboardInternal(clan_war_id, country_code, page_index, count_per_page, callbackFunction);
        }

        public static void GetPlayerRank(string clan_war_id, Func<UnityEngine.WWW, int> callbackFunction = null)
        {
            new PR_ClanWar().GetPlayerRankInternal(clan_war_id, callbackFunction);
        }

        public void ParticipateInternal(string clan_war_id, Func<WWW, int> callbackFunction = null)
        {
            Hashtable parameters = new Hashtable();
            // App details go in first. Hashtable.Add throws on a key that is already present, so a
            // new key added below must not match one that AddAppDetails sets.
            PR_Resource.AddAppDetails(ref parameters);

            parameters.Add("clan_war_id", clan_war_id);

            // A null callback falls back to callBackDefault, so the request is still sent when the
            // caller ignores the reply; every request method below ends this way.
            if (callbackFunction == null)
            {
                PR_Resource.Post("/clan_war/participate", parameters, callBackDefault);
            }
            else
            {
                PR_Resource.Post("/clan_war/participate", parameters, callbackFunction);
            }
        }

        /// <summary>
        /// Same request shape as participating, but posted to the quit path.
        /// </summary>
        public void LeaveClanWarInternal(string clan_war_id, Func<WWW, int> callbackFunction = null)
        {
            Hashtable parameters = new Hashtable();
            PR_Resource.AddAppDetails(ref parameters);

            parameters.Add("clan_war_id", clan_war_id);

            if (callbackFunction == null)
            {
                PR_Resource.Post("/clan_war/quit", parameters, callBackDefault);
            }
            else
            {
                PR_Resource.Post("/clan_war/quit", parameters, callbackFunction);
            }
        }

        /// <summary>
        /// Read-only lookup of one clan war, so it uses GET rather than POST.
        /// </summary>
        public void CheckClanWarsInternal(string clan_war_id, Func<WWW, int> callbackFunction = null)
        {
            Hashtable parameters = new Hashtable();
            PR_Resource.AddAppDetails(ref parameters);

            parameters.Add("clan_war_id", clan_war_id);

            if (callbackFunction == null)
            {
                PR_Resource.Get("/clan_war/check", parameters, callBackDefault);
            }
            else
            {
                PR_Resource.Get("/clan_war/check", parameters, callbackFunction);
            }
        }

        /// <summary>
        /// page_index and count_per_page are sent as given, with no range check; with the defaults
        /// the request asks for page 0 with 10 clan wars for country_code.
        /// </summary>
        public void GetClanWarsInternal(string country_code, int page_index = 0, int count_per_page = 10, Func<WWW, int> callbackFunction = null)
        {
            Hashtable parameters = new Hashtable();
            PR_Resource.AddAppDetails(ref parameters);

            parameters.Add("country_code", country_code);
            parameters.Add("page_index", page_index);
            parameters.Add("count_per_page", count_per_page);

            if (callbackFunction == null)
            {
                PR_Resource.Get("/clan_wars", parameters, callBackDefault);
            }
            else
            {
                PR_Resource.Get("/clan_wars", parameters, callbackFunction);
            }
        }

        /// <summary>
        /// Posts only the war id; the server works out which members to update.
        /// </summary>
        public void UpdateClanWarMembersInternal(string clan_war_id, Func<WWW, int> callbackFunction = null)
        {
            Hashtable parameters = new Hashtable();
            PR_Resource.AddAppDetails(ref parameters);

            parameters.Add("clan_war_id", clan_war_id);

            if (callbackFunction == null)
            {
                PR_Resource.Post("/clan_war/members/update", parameters, callBackDefault);
            }
            else
            {
                PR_Resource.Post("/clan_war/members/update", parameters, callbackFunction);
            }
        }

        public void AddScoresInternal(string clan_war_id, string player_id, string country_code, string game_type, int scores_to_add, bool check_participate, Func<WWW, int> callbackFunction = null)
        {
            // Scores need a logged-in player. With no PR_Player.ID the method only logs and
            // returns: nothing is sent and the callback is never called, so a caller waiting on it
            // gets no reply.
            if(string.IsNullOrEmpty(PR_Player.ID))
            {
                Debug.Log("Need to login to post the scores.");
                return;
            }

            Hashtable parameters = new Hashtable();
            PR_Resource.AddAppDetails(ref parameters);

            parameters.Add("clan_war_id", clan_war_id);
            // player_id comes from the argument, while PR_Player.ID is only checked for being set.
            parameters.Add("player_id", player_id);
            parameters.Add("country_code", country_code);
            parameters.Add("game_type", game_type);
            parameters.Add("scores_to_add", scores_to_add);

            // Booleans are sent as the strings "true" and "false" rather than as bool values.
            if (check_participate)
            {
                parameters.Add("check_participate", "true");
            }
            else
            {
                parameters.Add("check_participate", "false");
            }

            if (callbackFunction == null)
            {
                PR_Resource.Post("/clan_war/scores/add", parameters, callBackDefault);
            }
            else
            {
                PR_Resource.Post("/clan_war/scores/add", parameters, callbackFunction);
            }
        }

        /// <summary>
        /// Unlike AddScoresInternal, this sends no player_id, and it adds a force flag.
        /// </summary>
        public void UpdateScoresInternal(string clan_war_id, string country_code, string game_type, int scores_to_update, bool bForce, bool check_participate, Func<WWW, int> callbackFunction = null)
        {
            // Same login guard as AddScoresInternal: without an ID it returns silently, apart from
            // the log line.
            if(string.IsNullOrEmpty(PR_Player.ID))
            {
                Debug.Log("Need to login to post the scores.");
                return;
            }

            Hashtable parameters = new Hashtable();
            PR_Resource.AddAppDetails(ref parameters);

            parameters.Add("clan_war_id", clan_war_id);
            parameters.Add("country_code", country_code);
            parameters.Add("game_type", game_type);
            parameters.Add("scores_to_update", scores_to_update);

            if (check_participate)
            {
                parameters.Add("check_participate", "true");
            }
            else
            {
                parameters.Add("check_participate", "false");
            }

            // force is encoded the same way as check_participate, as the string "true" or "false".
            if (bForce)
            {
                parameters.Add("force", "true");
            }
            else
            {
                parameters.Add("force", "false");
            }

            if (callbackFunction == null)
            {
                // Same path as LoadLeaderboardInternal; the update is a POST and the leaderboard
                // read is a GET.
                PR_Resource.Post("/clan_war/scores", parameters, callBackDefault);
            }
            else
            {
                PR_Resource.Post("/clan_war/scores", parameters, callbackFunction);
            }
        }

        /// <summary>
        /// Paging works as in GetClanWarsInternal, narrowed to one war and one country_code.
        /// </summary>
        public void LoadLeaderboardInternal(string clan_war_id, string country_code, int page_index = 0, int count_per_page = 10, Func<WWW, int> callbackFunction = null)
        {
            Hashtable parameters = new Hashtable();
            PR_Resource.AddAppDetails(ref parameters);

            parameters.Add("clan_war_id", clan_war_id);
            parameters.Add("country_code", country_code);
            parameters.Add("page_index", page_index);
            parameters.Add("count_per_page", count_per_page);

            if (callbackFunction == null)
            {
                PR_Resource.Get("/clan_war/scores", parameters, callBackDefault);
            }
            else
            {
                PR_Resource.Get("/clan_war/scores", parameters, callbackFunction);
            }
        }

        /// <summary>
        /// Apart from the app details, only the war id is sent.
        /// </summary>
        public void GetPlayerRankInternal(string clan_war_id, Func<WWW, int> callbackFunction = null)
        {
            Hashtable parameters = new Hashtable();
            PR_Resource.AddAppDetails(ref parameters);
            
            parameters.Add("clan_war_id", clan_war_id);

            if (callbackFunction == null)
            {
                PR_Resource.Get("/clan_war/rankings", parameters, callBackDefault);
            }
            else
            {
                PR_Resource.Get("/clan_war/rankings", parameters, callbackFunction);
            }
        }
    }
}
