using System;
using UnityEngine;
using System.Collections;

namespace AldaRex {
	/// <summary>
	/// A settled hand of a table game, recorded on the game server (the dealer's and the player's cards and
	/// the amount that changed hands).
	/// </summary>
	public class PR_GameEvent : PR_Resource {

		public PR_GameEvent() : base() {
		}

		public static void AddGameEvent(string game_type, string dealer_id, string dealer_cards, string dealer_scores, string player_id, string player_cards, string player_scores, int credits, int gems = 0, Func<WWW,int> callbackFunction = null) {
			Hashtable data = new Hashtable ();
			AddAppDetails (ref data);
			data.Add ("game_type", game_type);
			data.Add ("dealer_id", dealer_id);
			data.Add ("dealer_cards", dealer_cards);
			data.Add ("dealer_scores", dealer_scores);
			data.Add ("player_id", player_id);
			data.Add ("player_cards", player_cards);
			data.Add ("player_scores", player_scores);
			data.Add ("credits", credits);
			data.Add ("gems", gems);
			Post ("/game_event", data, callbackFunction);
		}
	}
}
