/*
 * Finds the claimable item whose type matches a daily quest type, ignoring case, and sends a claim
 * request for it. The callback then shows either the received item or an error. The matched item
 * is kept in a static field between the request and its callback, so a second claim started before
 * the first answers replaces the item that the first callback shows.
 */
using AldaRex;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class ClaimableItemManager : MonoBehaviour {

	static PR_ClaimableItem itemToClaim = null;

	public static void ResetDailyQuests(){
		PR_Profile.DailyQuestCompletions = string.Empty;
		PR_Profile.DailyQuestClaims = string.Empty;
	}

	public static void ClaimItem(DailyQuestType dailyQuestType){

		foreach (JObject obj in GlobalVariables.dataArrayClaimableItems) {

			PR_ClaimableItem claimableItem = new PR_ClaimableItem (obj);

			// Only the first match is claimed because of the break; if nothing matches, no request
			// is sent and itemToClaim keeps its previous value.
			if (dailyQuestType.ToString ().ToLower () == claimableItem.type.ToLower ()) {
				itemToClaim = claimableItem;
				PR_ClaimableItem.Claim(claimableItem.my_id, callbackClaim);
				break;
			}
		}
	}

	/// <summary>
	/// The busy indicator is hidden whether or not the request itself succeeded. The return value
	/// is always 0.
	/// </summary>
	protected static int callbackClaim(WWW www){

		BusyIndicatorBox.instance.Hide ();
		if (string.IsNullOrEmpty (www.error)) {
			int responseCode = -1;
			// responseCode starts at -1 and is filled in by LoadJData through the out parameter;
			// the parsed object itself is not used.
			JObject jClaimableItemInfo = PR_Resource.LoadJData (www.text, out responseCode);
			if (responseCode == PR_Resource.HTTP_OK) {
				Box_ItemReceived.instance.Show (itemToClaim);
			} else
				UI_MessageBox.instance.Show (null, "Error", www.text);
		} else {
			UI_MessageBox.instance.Show (null, "Error", www.error);
		}

		return 0;
	}
}
