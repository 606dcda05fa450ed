/*
 * Shows a temporary notice that a user came online, with that user's icon. It closes itself after
 * three seconds, and its button opens `Box_ProfileDetails` for the stored user.
 */
using UnityEngine;
using UnityEngine.UI;
using AldaRex;

public class Box_ShowOnlineStatus : HUDBox {

	private static Box_ShowOnlineStatus s_Instance = null;
	public static Box_ShowOnlineStatus instance {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(Box_ShowOnlineStatus)) as Box_ShowOnlineStatus;
				if (s_Instance == null)
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit() {
		s_Instance = null;
	}

	public UI_Image imgIcon;

	public UI_Button btnProfile;

	public FontSelector txtTitle;

	PR_User user;

	protected override void Started ()
	{
		btnProfile.AddEventListener (gameObject, "onProfileClicked", "onSelectionChanged");
	}

	void onProfileClicked ()
	{
		Box_ProfileDetails.instance.Show (user);
	}
	
	public void Show (PR_User user) {
		base.Show ();

		this.user = user;
		// Cancelling the pending `Hide` first means each new notice restarts the full three-second
		// timer.
		CancelInvoke ("Hide");
		Invoke ("Hide", 3f);

		txtTitle.SetText (user.name + " is now online!", false, ELanguage.None, false);

		imgIcon.LoadImage (user.fb_id, true, null);
	}
}
