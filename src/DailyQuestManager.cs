/*
 * Stores daily quest progress as two JSON object strings on the profile: one maps quest ids to
 * completion counts and the other maps ids to a claimed flag. Each method parses the stored
 * string, falls back to an empty object if parsing throws, reads or updates one key, and writes
 * the whole object back as text. After a reset both strings are empty, so every id reads as not
 * completed and not claimed.
 */
using AldaRex;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using System;

public class DailyQuestManager : MonoBehaviour {
	public static void ResetDailyQuests(){
		PR_Profile.DailyQuestCompletions = string.Empty;
		PR_Profile.DailyQuestClaims = string.Empty;
		Debug.Log("Daily quests reset");
	}

	public static int GetNumTimesCompleted(string daily_quest_id){

		JObject obj = new JObject ();
		try {
			// An empty or malformed string makes Parse throw, and the catch keeps the empty
			// object, so the id reads as absent and the count is 0.
			obj = JObject.Parse (PR_Profile.DailyQuestCompletions);	
		} catch (Exception) {

		}

		if (obj [daily_quest_id] == null)
			return 0;
		else
			return (int)obj [daily_quest_id];
	}

	public static void AddCompletionToDailyQuest(DailyQuestType dailyQuestType){

		string daily_quest_id = string.Empty;
		// The loop does not stop at a match, so if several quests share a type, the last one in
		// the array is used.
		foreach (JObject obj in GlobalVariables.dataArrayDailyQuests) {

			PR_DailyQuest dailyQuest = new PR_DailyQuest (obj);

			if (dailyQuest.type == dailyQuestType.ToString ()) {
				daily_quest_id = dailyQuest.my_id;
			}
		}

		if (string.IsNullOrEmpty (daily_quest_id))
			Debug.Log ("Couldn't find ID from the give type : " + daily_quest_id);
		else
			AddCompletionToDailyQuest (daily_quest_id);
	}

	public static void AddCompletionToDailyQuest(string daily_quest_id){
		JObject obj = new JObject ();

		if (!string.IsNullOrEmpty (daily_quest_id)) {
			try {
				obj = JObject.Parse (PR_Profile.DailyQuestCompletions);	
			} catch (Exception) {

			}

			// Example: stored {"q1":2} with id q1 becomes {"q1":3}; an id not present yet starts
			// at 1.
			if (obj [daily_quest_id] == null)
				obj [daily_quest_id] = 1;
			else
				obj [daily_quest_id] = (int)obj [daily_quest_id] + 1;


			PR_Profile.DailyQuestCompletions = obj.ToString ();
			Debug.Log (PR_Profile.DailyQuestCompletions);
		} else
			Debug.Log ("Couldn't find ID from the give type : " + daily_quest_id);
	}

	public static void MarkDailyQuestAsClaimed(string daily_quest_id){
		JObject obj = new JObject ();
		try {
			obj = JObject.Parse (PR_Profile.DailyQuestClaims);	
		} catch (Exception) {

		}
			
		// The flag is only ever written as true here; it is cleared by emptying the whole string
		// in ResetDailyQuests.
		obj [daily_quest_id] = true;

		PR_Profile.DailyQuestClaims = obj.ToString ();
	}

	public static bool HasClaimed(string daily_quest_id){

		JObject obj = new JObject ();
		try {
			obj = JObject.Parse (PR_Profile.DailyQuestClaims);	
		} catch (Exception) {

		}

		if (obj [daily_quest_id] == null)
			return false;
		
		return (bool)obj [daily_quest_id];
	}
}
