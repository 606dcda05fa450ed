/*
 * Runs a Facebook sign-in as a chain of callbacks. LoginWithFacebook initialises the Facebook SDK
 * if needed and asks for read permissions. onFacebookLogin checks the result and requests the
 * profile, onFacebookProfile passes the token and display name to PR_User.LoginWithFacebook, and
 * callbackLogin reads the server reply. The busy indicator stays up from the permission request
 * until a failure or the server reply hides it. Every path that ends fires
 * FireUserRegisteredEvent, with true only when the server answered HTTP_OK.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// Facebook sign-in: Facebook login, then the game server registers the account (on its first
	/// sign-in) and opens a session. PR_Events.onUserRegistered tells whether it worked.
	/// </summary>
	public static class AldaRex {

		public static void LoginWithFacebook() {
			if (!FB.IsInitialized) {
				// FB.Init calls this method again once initialisation finishes, so the login
				// restarts from the top with the SDK ready.
				FB.Init(LoginWithFacebook);
				return;
			}
			BusyIndicatorBox.instance.Show();
			FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, onFacebookLogin);
		}

		static void onFacebookLogin(ILoginResult result) {
			// A cancelled dialog, any error text or a missing token all count as failure. The
			// indicator is hidden here because no later callback will run to hide it.
			if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || result.AccessToken == null) {
				BusyIndicatorBox.instance.Hide();
				Debug.Log("Facebook login failed : " + result.Error);
				PR_Events.FireUserRegisteredEvent(false);
				return;
			}
			FB.API("me?fields=id,name", HttpMethod.GET, onFacebookProfile);
		}

		static void onFacebookProfile(IGraphResult result) {
			AccessToken token = AccessToken.CurrentAccessToken;
			string name = string.Empty;
			// A failed profile request does not stop sign-in: the name stays empty and the token
			// alone goes to the server.
			if (string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.RawResult)) {
				name = PR_Utility.ParseString(JObject.Parse(result.RawResult), "name");
			}
			PR_User.LoginWithFacebook(token.UserId, token.TokenString, name, callbackLogin);
		}

		static int callbackLogin(WWW www) {
			BusyIndicatorBox.instance.Hide();
			if (!string.IsNullOrEmpty(www.error)) {
				// Any transport error is reported to the player as a lost connection, whatever its
				// cause.
				UI_MessageBox.instance.Show(null, "ID_Error", "ID_NoInternetConnection", MessageBoxType.OK, -1, true);
				PR_Events.FireUserRegisteredEvent(false);
				return 0;
			}
			int code = -1;
			// Only the status reported through code decides the outcome; the value LoadJData
			// returns is discarded.
			PR_Resource.LoadJData(www.text, out code);
			if (code == PR_Resource.HTTP_OK) {
				Debug.Log("Signed in as " + PR_Player.Player.name);
				PR_Events.FireUserRegisteredEvent(true);
			} else {
				UI_MessageBox.instance.Show(null, "Error", www.text, MessageBoxType.OK, -1, false);
				PR_Events.FireUserRegisteredEvent(false);
			}
			return 0;
		}
	}
}
