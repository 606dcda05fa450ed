/*
 * Holds one leaderboard entry parsed from server JSON: the player's and user's ids, name, Facebook
 * id, country, platform, bundle code and score. It only reads data and sends no requests of its
 * own.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	public class PR_LeaderboardScore : PR_Resource {

		public string player_id = string.Empty;
		public string user_id = string.Empty;

		public string player_name = string.Empty;
		public string fb_id = string.Empty;
		public string country_code = string.Empty;
		public string platform = string.Empty;

		/// <summary>
		/// Both numbers are parsed with ParseDouble, so bundle_code is a double here although
		/// PR_Leaderboard keeps it as an int.
		/// </summary>
		public double bundle_code = 0;
		public double score = 0;

		//////////////////////////////////////////////////////////////////////////////////
		// Constructor & Destructor
		//////////////////////////////////////////////////////////////////////////////////
		public PR_LeaderboardScore() : base() {
		}

		public PR_LeaderboardScore(JObject data) {
			SetData(data);
		}
		//////////////////////////////////////////////////////////////////////////////////
		// Base Overrides
		//////////////////////////////////////////////////////////////////////////////////
		public override void SetData (JObject data) {
			// The base class parses its own fields first, then each key is read into the field of
			// the same name.
			base.SetData (data);
			this.player_id = PR_Utility.ParseString(data, "player_id");
			this.user_id = PR_Utility.ParseString(data, "user_id");
			this.player_name = PR_Utility.ParseString(data, "player_name");
			this.fb_id = PR_Utility.ParseString(data, "fb_id");
			this.country_code = PR_Utility.ParseString(data, "country_code");
			this.platform = PR_Utility.ParseString(data, "platform");
			this.bundle_code = PR_Utility.ParseDouble(data, "bundle_code");
			this.score = PR_Utility.ParseDouble(data, "score");
		}
	}
}
