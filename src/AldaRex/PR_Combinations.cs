using System;
using System.Collections;
using UnityEngine;

namespace AldaRex {
	/// <summary>
	/// Requests that bring several kinds of records back in one answer.
	/// </summary>
	public static class PR_Combinations {
		/// <summary>
		/// The application record with the bonus and quest timers and the running boss fights, clan
		/// wars and tournaments (at most the given counts each) and claimable items.
		/// </summary>
		public static void CheckApplication(int boss_fights_count, int clan_wars_count, int tournaments_count, string category, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("boss_fights_count", boss_fights_count);
			data.Add ("clan_wars_count", clan_wars_count);
			data.Add ("tournaments_count", tournaments_count);
			data.Add ("category", category);
			Debug.Log ("Checking the application");
			PR_Resource.Get ("/combinations/check_application", data, callbackFunction);
		}

		/// <summary>
		/// The tournaments, clan wars and boss fights of a category, each as its own array.
		/// </summary>
		public static void GetAllLeaderboards(string category, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			PR_Resource.AddAppDetails (ref data);
			data.Add ("category", category);
			PR_Resource.Get ("/combinations/leaderboards", data, callbackFunction);
		}
	}
}
