/*
 * Wraps a per-level score and the requests that post and fetch level scores. Each static method
 * creates a new instance and calls its Internal counterpart. That method fills a Hashtable with
 * the app details and request fields and hands it to PR_Resource.Get or Post. Posting a score
 * needs a logged-in PR_Player. UpdateScoreInternal also leaves a copy of the score in
 * GlobalVariables. If the post fails while the user is logged in, callbackUpdateScores uses that
 * copy to mark the profile for sync and queue the score in the offline cache, then calls the
 * caller's callback.
 */
using UnityEngine;
using System;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	public class PR_LevelScore : PR_Resource {

		public string level_type = string.Empty;
		public string fb_id = string.Empty;
		public string player_id = string.Empty;
		public string player_name = string.Empty;
		public string country_code = string.Empty;
		public string profile_picture = string.Empty;

		public double score = 0;
		public int level_index = 0;
		/// <summary>
		/// Stays null until SetData assigns it.
		/// </summary>
		public JObject custom_data;

		/// <summary>
		/// The caller's callback, saved by UpdateScoreInternal and invoked from
		/// callbackUpdateScores; each static call uses a fresh instance, so separate requests do
		/// not share it.
		/// </summary>
		private Func<WWW,int> callbackMiddleware;

		//////////////////////////////////////////////////////////////////////////////////
		// Constructor & Destructor
		//////////////////////////////////////////////////////////////////////////////////
		public PR_LevelScore() : base() {
		}

		public PR_LevelScore(JObject data) {
			SetData(data);
		}
		//////////////////////////////////////////////////////////////////////////////////
		// Base Overrides
		//////////////////////////////////////////////////////////////////////////////////
		public override void SetData (JObject data) {
			base.SetData (data);
			this.level_type = PR_Utility.ParseString (data, "level_type");
			this.fb_id = PR_Utility.ParseString(data, "fb_id");
			this.player_id = PR_Utility.ParseString(data, "player_id");
			this.player_name = PR_Utility.ParseString(data, "player_name");
			this.country_code = PR_Utility.ParseString(data, "country_code");
			this.profile_picture = PR_Utility.ParseString(data, "profile_picture");
			this.score = PR_Utility.ParseDouble(data, "score");
			this.level_index = PR_Utility.ParseInt(data, "level_index");
			this.custom_data = PR_Utility.ParseHashtable(data, "custom_data");
		}

		/// <summary>
		/// Builds a JSON string with only score, level_index and custom_data; ids and names are not
		/// included.
		/// </summary>
		public string toJSON(){
			Hashtable jsonData = new Hashtable ();
			jsonData.Add ("score",this.score);
			jsonData.Add ("level_index",this.level_index);
			jsonData.Add ("custom_data",this.custom_data);
			return jsonData.toJson ();
		}
		//////////////////////////////////////////////////////////////////////////////////
		// Static
		//////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Update current user's scores.
		/// </summary>
		public static void UpdateScores(int score, int levelIndex = -1, bool overwrite = false, Func<WWW,int> callbackFunction = null) {
			new PR_LevelScore ().UpdateScoreInternal (score, levelIndex, overwrite, callbackFunction);
		}
		/// <summary>
		/// Get scores
		/// </summary>
		/// <param name="type">Type Ex: ScoreType.Global, ScoreType.Country, ScoreType.Friends</param>
		public static void GetScores(ScoreType type, string country_code, string strFBIDs, int level_index, int page_index = 1, int count_per_page = 10, Func<WWW,int> callbackFunction = null) {
			new PR_LevelScore ().GetScoresInternal (type, country_code, strFBIDs, level_index,page_index, count_per_page, callbackFunction);
		}
		/// <summary>
		/// Get player's ranking.
		/// </summary>
		/// <param name="type">Type Ex: ScoreType.Global, ScoreType.Country, ScoreType.Friends</param>
		public static void GetRanking(ScoreType type, string country_code, string strFBIDs, int level_index, Func<WWW,int> callbackFunction = null) {
			new PR_LevelScore ().GetRankingInternal (type, country_code, strFBIDs, level_index, callbackFunction);
		}

		public static void GetPlayerScores(Func<WWW,int> callbackFunction = null) {
			new PR_LevelScore ().GetPlayerScoresInternal (callbackFunction);
		}
		//////////////////////////////////////////////////////////////////////////////////
		// Internal Methods
		//////////////////////////////////////////////////////////////////////////////////
		public void UpdateScoreInternal(int score, int levelIndex = -1,bool overwrite = false,Func<WWW,int> callbackFunction = null) {
			if (PR_Player.Player == null) {
				UnityEngine.Debug.Log ("Player needs to login to post scores!");
				return;
			}

			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("score", score);
			data.Add ("fb_id", PR_Player.Player.fb_id);
			data.Add ("level_index", levelIndex);
			data.Add ("country_code", PR_User.Locale);

			// The same fields are stored in GlobalVariables, tagged "level_scores".
			// callbackUpdateScores reads them from there, not from this instance, to build the
			// offline cache entry.
			GlobalVariables.type = "level_scores";
			Hashtable customdata = new Hashtable ();
			customdata.Add ("score", score);
			customdata.Add ("fb_id", PR_Player.Player.fb_id);
			customdata.Add ("level_index", levelIndex);
			customdata.Add ("country_code", PR_User.Locale);
			GlobalVariables.custom_data = customdata;
			// The overwrite flag is sent as the text "true" or "false".
			if (overwrite) {
				data.Add ("overwrite","true");
			} else {
				data.Add ("overwrite","false");
			}

			this.callbackMiddleware = callbackFunction;
			// Posts through the private callbackUpdateScores rather than the caller's function,
			// which is reached only through callbackMiddleware.
			PR_Resource.Post ("/player/level_scores", data, this.callbackUpdateScores);
		}

		/// <summary>
		/// Posts the score, level and custom data already held on this instance. As in
		/// UpdateScoreInternal, without a logged-in player nothing is sent and the callback never runs.
		/// </summary>
		public void UpdateScoreWithCustomData(bool bOverwrite, Func<WWW,int> callbackFunction = null) {
			if (PR_Player.Player == null) {
				UnityEngine.Debug.Log ("Player needs to login to post scores!");
				return;
			}

			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("score", this.score);
			data.Add ("fb_id", PR_Player.Player.fb_id);
			data.Add ("level_index", this.level_index);
			data.Add ("country_code", PR_User.Locale);
			// custom_data is sent as its JSON text, not as a nested object, so it must have been
			// set, for example by SetData, before this call.
			data.Add ("custom_data", this.custom_data.ToString());
			if (bOverwrite) {
				data.Add ("overwrite","true");
			} else {
				data.Add ("overwrite","false");
			}

			// callBackDefault is used when the caller passes no callback; the Get methods below
			// follow the same pattern.
			if (callbackFunction == null) {
				PR_Resource.Post ("/player/level_scores", data, this.callBackDefault);
			} else {
				PR_Resource.Post ("/player/level_scores", data, callbackFunction);
			}
		}

		public void GetScoresInternal(ScoreType type, string country_code, string strFBIDs, int level_index,int page_index = 1, int count_per_page = 10,Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("level_index", level_index);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);

			// Global and Facebook queries send the country code "all" and ignore the country_code
			// argument; Country and any other type send the given code.
			if (type == ScoreType.Global || type == ScoreType.Facebook) {
				data.Add ("country_code", "all");
			} else {
				data.Add ("country_code", country_code);
			}

			// fb_ids is sent only when strFBIDs is neither null nor empty.
			if (!string.IsNullOrEmpty (strFBIDs)) {
				data.Add ("fb_ids", strFBIDs);
			}

			if (callbackFunction == null) {
				PR_Resource.Get ("/player/level_scores", data, this.callBackDefault);
			} else {
				PR_Resource.Get ("/player/level_scores", data, callbackFunction);
			}
		}

		/// <summary>
		/// Sends only the app details to /player/scores.
		/// </summary>
		public void GetPlayerScoresInternal(Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			if (callbackFunction == null) {
				PR_Resource.Get ("/player/scores", data, this.callBackDefault);
			} else {
				PR_Resource.Get ("/player/scores", data, callbackFunction);
			}
		}

		/// <summary>
		/// Builds the same country and fb_ids fields as GetScoresInternal, but without paging, and
		/// asks /player/level_rank.
		/// </summary>
		public void GetRankingInternal(ScoreType type, string country_code, string strFBIDs, int level_index, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("level_index", level_index);
			if (type == ScoreType.Global || type == ScoreType.Facebook) {
				data.Add ("country_code", "all");
			} else {
				data.Add ("country_code", country_code);
			}
			if (!string.IsNullOrEmpty (strFBIDs)) {
				data.Add ("fb_ids", strFBIDs);
			}

			if (callbackFunction == null) {
				PR_Resource.Get ("/player/level_rank", data, this.callBackDefault);
			} else {
				PR_Resource.Get ("/player/level_rank", data, callbackFunction);
			}
		}

		private int callbackUpdateScores(WWW www) {

			// A transport error while the user is logged in marks the profile for sync. It also
			// appends a record to the level-caches.data offline cache, holding cache_type and data
			// taken from GlobalVariables. With no error, or with no login, nothing is cached.
			if (www.error != null && PR_User.LoggedIn) {
				PlayerProfile.NeedSync = true;
				Hashtable cachedScores = new Hashtable ();
				cachedScores.Add ("cache_type",GlobalVariables.type);
				cachedScores.Add ("data",GlobalVariables.custom_data);
				PR_OfflineCacheManager.AddToOfflineCache ("level-caches.data", cachedScores.toJson());
			}

			// The caller's callback runs in every case, after any caching, and its return value is
			// ignored; this method always returns 0.
			if(callbackMiddleware != null){
				callbackMiddleware.Invoke (www);
			}
			return 0;
		}

	}
}
