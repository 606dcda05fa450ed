/*
 * Models a leaderboard read from server JSON and offers a static request for players sorted by a
 * custom data field. SetData fills the fields, then reads the title and description for the
 * current player language from the name and description objects. PlayerProfile.Language therefore
 * has to be set before parsing for the localised strings to match. isActive compares end_date with
 * the current UTC time. The static request builds a form on a throwaway instance and sends it with
 * PR_Resource.Get to the caller's callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	public class PR_Leaderboard : PR_Resource {

		public string slug = string.Empty;
		public string type = string.Empty;
		public string secondary_type = string.Empty;
		public string category = string.Empty;
		public string platform = string.Empty;
		public string localised_title = string.Empty;
		public string localised_description = string.Empty;

		/// <summary>
		/// Entry requirements are parsed as doubles, while the reward amounts below are ints.
		/// </summary>
		public double tickets_required = 0;
		public double players_required = 0;
		public double credits_required = 0;
		public double coins_required = 0;
		public double gems_required = 0;
		public double money_points_required = 0;
		public int days = 0;
		public int num_players = 0;

		public int credits = 0;
		public int coins = 0;
		public int gems = 0;
		public int money_points = 0;
		public int bundle_code = 0;
		public bool published = false;
		public bool started = false;
		public bool completed = false;
		public DateTime end_date;

		public JObject name = new JObject();
		public JObject description = new JObject();
		public JObject images = new JObject();
		public List<string> players = new List<string>();

		//////////////////////////////////////////////////////////////////////////////////
		// Constructor & Destructor
		//////////////////////////////////////////////////////////////////////////////////

		public PR_Leaderboard() : base() {
		}

		public PR_Leaderboard(JObject data) {
			SetData(data);
		}

		/// <summary>
		/// Treats the board as over once fewer than two minutes remain, which also covers an
		/// end_date already in the past; with 90 seconds left, time_left is 1.5 and the result is
		/// false.
		/// </summary>
		public bool isActive() {
			double time_left = (this.end_date - DateTime.UtcNow).TotalMinutes;

			if (time_left < 2){
				return false;
			}
			return true;
		}
		/// <summary>
		/// Only the id, slug, type and secondary_type are copied; every other field of the clone
		/// keeps its default.
		/// </summary>
		public PR_Leaderboard Clone(){
			return new PR_Leaderboard
			{
				my_id = this.my_id,
				slug = this.slug,
				type = this.type,
				secondary_type = this.secondary_type
			};
		}

		public void ToJSON() {
			Hashtable data = new Hashtable();
			data.Add ("my_id", my_id);
			data.Add ("slug", slug);
			data.Add ("type", type);
			data.Add ("secondary_type", secondary_type);
			data.Add ("platform", platform);
			data.Add ("bundle_code", bundle_code);
			data.Add ("name", name);
			data.Add ("players", players);
			data.Add ("description", description);
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Base Overrides
		//////////////////////////////////////////////////////////////////////////////////
		public override void SetData (JObject data) {
			base.SetData (data);
			this.slug = PR_Utility.ParseString(data, "slug");
			this.type = PR_Utility.ParseString(data, "type");
			this.category = PR_Utility.ParseString (data, "category");
			this.secondary_type = PR_Utility.ParseString(data, "secondary_type");
			this.platform = PR_Utility.ParseString(data, "platform");
			this.name = PR_Utility.ParseHashtable (data, "name");
			// The players array is converted to a list of strings, one per element.
			this.players = PR_Utility.ParseArray (data, "players").ToObject<List<string>> ();
			this.description = PR_Utility.ParseHashtable (data, "description");
			this.images = PR_Utility.ParseHashtable (data, "images");
			this.tickets_required = PR_Utility.ParseDouble(data, "tickets_required"); 
			this.players_required = PR_Utility.ParseDouble(data, "players_required");
			this.credits_required = PR_Utility.ParseDouble(data, "credits_required");
			this.coins_required = PR_Utility.ParseDouble(data, "coins_required");
			this.gems_required = PR_Utility.ParseDouble(data, "gems_required");
			this.money_points_required = PR_Utility.ParseDouble(data, "money_points_required");
			this.num_players = PR_Utility.ParseInt(data, "num_players");
			this.credits = PR_Utility.ParseInt(data, "credits");
			this.coins = PR_Utility.ParseInt(data, "coins");
			this.gems = PR_Utility.ParseInt(data, "gems");
			this.money_points = PR_Utility.ParseInt(data, "money_points");
			this.bundle_code = PR_Utility.ParseInt(data, "bundle_code");
			this.days = PR_Utility.ParseInt(data, "days");
			this.published = PR_Utility.ParseBool(data, "published");
			this.started = PR_Utility.ParseBool(data, "started");
			this.completed = PR_Utility.ParseBool(data, "completed");
			this.end_date = PR_Utility.ParseDate(data, "end_date");

			// Fallback code used when PlayerProfile.Language matches none of the cases below.
			string currentLanguageCode = "mm";

			switch(PlayerProfile.Language){
			case "English":
				currentLanguageCode = "en";
				break;
			case "Myanmar":
				currentLanguageCode = "mm";
				break;
			case "Thailand":
				currentLanguageCode = "th";
				break;
			case "Malaysia":
				currentLanguageCode = "my";
				break;
			}

			// Reads the entry under the chosen code, for example "en" when the language is
			// English, from the name and description objects parsed above, so these two lines must
			// stay after them.
			this.localised_title = PR_Utility.ParseString(this.name,currentLanguageCode);
			this.localised_description = PR_Utility.ParseString(this.description,currentLanguageCode);
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Static
		//////////////////////////////////////////////////////////////////////////////////
		public static void GetSortedPlayersCustomData(string custom_data_field,bool is_friends,int page_index = 0, int count_per_page = 10, Func<WWW,int> callbackFunction = null) {
			new PR_Leaderboard ().GetSortedPlayersCustomDataInternal (custom_data_field, is_friends,page_index,count_per_page, callbackFunction);
		}
		//////////////////////////////////////////////////////////////////////////////////
		// Internal Methods
		//////////////////////////////////////////////////////////////////////////////////
		private void GetSortedPlayersCustomDataInternal(string custom_data_field,bool is_friends, int page_index = 0, int count_per_page = 10, Func<WWW,int> callbackFunction = null) {
			// Request parameters start with the app details added by PR_Resource.AddAppDetails,
			// then the query fields.
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("custom_data_field",custom_data_field);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			// The flag is sent as the text "true" or "false" rather than as a bool.
			if (is_friends) {
				data.Add ("is_friends","true");
			} else {
				data.Add ("is_friends","false");
			}
			PR_Resource.Get ("/leaderboard/custom_data", data, callbackFunction);
		}
}
}
