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
	}
}
