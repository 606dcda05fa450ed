using System;
using UnityEngine;
using System.Collections;

namespace AldaRex {
	/// <summary>
	/// Referral requests of the signed-in player.
	/// </summary>
	public class PR_Referral : PR_PlayerBase {

		/// <summary>
		/// Gives the player their own referral code; the server refuses a code that another player
		/// has. On 200 the changed player is stored.
		/// </summary>
		public static void UpdateReferralCode(string referral_code, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("referral_code", referral_code);
			new PR_Referral ().SendUpdate ("/player/referral_code", data, callbackFunction);
		}

		/// <summary>
		/// Names the player who referred this one by their referral code. The answer carries the
		/// changed player and the referee (referee_player) at its top level.
		/// </summary>
		public static void UpdateRefereeCode(string referee_code, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("referee_code", referee_code);
			Post ("/player/referee_code", data, callbackFunction);
		}

		/// <summary>
		/// The players who named this player's referral code.
		/// </summary>
		public static void GetReferralPlayers(int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			GetPage ("/referral/players", page_index, count_per_page, callbackFunction);
		}

		/// <summary>
		/// What the referred players bought or won, each with this player's share of it.
		/// </summary>
		public static void GetReferralSales(int page_index, int count_per_page, Func<WWW,int> callbackFunction = null) {
			GetPage ("/referral/sales", page_index, count_per_page, callbackFunction);
		}

		static void GetPage(string path, int page_index, int count_per_page, Func<WWW,int> callbackFunction) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("page_index", page_index);
			data.Add ("count_per_page", count_per_page);
			Get (path, data, callbackFunction);
		}

		/// <summary>
		/// The earnings not claimed yet, as "credits" and "gems" beside "code".
		/// </summary>
		public static void GetReferralBrief(Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			Get ("/referral/brief", data, callbackFunction);
		}

		/// <summary>
		/// Adds all unclaimed earnings to the balance claim_type names ("coin" or "gem"); on 200 the
		/// changed player is stored.
		/// </summary>
		public static void ClaimAllReferralPoints(string claim_type, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("claim_type", claim_type);
			new PR_Referral ().SendUpdate ("/referral/claim", data, callbackFunction);
		}
	}
}
