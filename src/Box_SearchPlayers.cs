/*
 * Box for finding other players. Show loads a first batch with PR_Player.GetPlayers. The search
 * button runs onSearch, which sends the typed text to PR_User.FindUser. Both requests return to
 * callbackFindUsers, which refills rows and reloads the scroller. Going back reopens the profile
 * box.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using Newtonsoft.Json.Linq;
using AldaRex;

public class Box_SearchPlayers : HUDBox
{
	private static Box_SearchPlayers s_Instance = null;
	public static Box_SearchPlayers instance {  
		get {
			if(s_Instance == null)
			{
				s_Instance = (Box_SearchPlayers) FindObjectOfType(typeof(Box_SearchPlayers));

				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			
			return s_Instance;
		}
	}
	void OnApplicationQuit() 
	{
		s_Instance = null;
	}
	public InputField 			inputFieldText;
	public UI_Button			btnSearch;
	ArrayList					userList = new ArrayList ();
	public Transform			spawnPointUsers;

	#region OVERRIDE
	protected override void 	Started ()
	{
		btnSearch.AddEventListener (gameObject, "onSearch", "onSelectionChanged");
	}
	/// <summary>
	/// Uses the busy indicator without a background; callbackFindUsers hides it.
	/// </summary>
	public override void 		Show ()
	{
		base.Show ();
		BusyIndicatorBox.instance.ShowWithoutBackground ();
		PR_Player.GetPlayers (0, 30, callbackFindUsers);
	}

	protected override void onBack ()
	{
		base.onBack ();
		Box_MoreProfile.instance.Show ();
	}
	#endregion

	#region Search
	void 	onSearch ()
	{
		// Only an exactly empty string is rejected, so text made only of spaces is still sent as a
		// query.
		if (inputFieldText.text == string.Empty) 
		{
			UI_MessageBox.instance.Show (
				messageBoxOpenner: gameObject,
				title: "Warning!",
				message: "No search texts provided",
				messageBoxType: MessageBoxType.OK, 
				iButtonclickedID: -1, 
				bIsLocalizationText:false);
			return;
		}

		BusyIndicatorBox.instance.ShowWithoutBackground ();
		PR_User.FindUser (inputFieldText.text, true, 0, 20, callbackFindUsers);
	}
	int 	callbackFindUsers (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		// On a network error or a non-OK code, rows and the scroller keep their previous contents
		// and no message is shown.
		if (string.IsNullOrEmpty (www.error)) 
		{
			int responseCode = -1;

			JArray jarr = PR_Resource.LoadJDataArray (www.text, out responseCode);

			if (responseCode == PR_Resource.HTTP_OK) 
			{
				rows.Clear ();
				foreach (JObject jData in jarr) 
				{
					PR_User newUser = new PR_User (jData);

					// The current user is left out by comparing my_id with PR_User.User.
					if(newUser.my_id != PR_User.User.my_id)
						rows.Add(newUser);
				}
				scroller.ReloadData(0);
			} 
		} 
		return 0;
	}
	#endregion
}
