/*
 * Static helpers that build a form of app details plus message, title and data, then post it to
 * the server's push endpoints; the callback receives the raw reply. Title and data default to
 * empty strings and are always added, so every key reaches the server.
 */
using System;
using UnityEngine;
using System.Collections;

namespace AldaRex {
	/// <summary>
	/// Push notifications through the game server: to the signed-in player's friends or to one player.
	/// </summary>
	public class PR_PushNotification : PR_Resource {

		public PR_PushNotification() : base() {
		}

		public static void SendPushToFriends(string message, string title = "", string data = "", Func<WWW,int> callbackFunction = null) {
			Hashtable hash = new Hashtable ();
			AddAppDetails (ref hash);
			hash.Add ("message", message);
			hash.Add ("title", title);
			hash.Add ("data", data);
			Post ("/push_notification/friends", hash, callbackFunction);
		}

		public static void SendPushToPlayer(string user_id, string message, string title = "", string data = "", Func<WWW,int> callbackFunction = null) {
			Hashtable hash = new Hashtable ();
			AddAppDetails (ref hash);
			hash.Add ("user_id", user_id);
			hash.Add ("message", message);
			hash.Add ("title", title);
			hash.Add ("data", data);
			Post ("/push_notification/player", hash, callbackFunction);
		}
	}
}
