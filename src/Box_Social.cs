/*
 * Social box with three tabs, friends, requests and Facebook, each a toggle that activates its own
 * GameObject. lastActive tracks the visible tab, so switching deactivates it before showing the
 * new one. Show opens the friends tab only when no tab has been shown yet. Going back reopens the
 * profile box.
 */
using UnityEngine;
public class Box_Social : HUDBox 
{
	private static Box_Social s_Instance = null;
	public static Box_Social instance {  
		get {
			if(s_Instance == null)
			{
				s_Instance = (Box_Social) FindObjectOfType(typeof(Box_Social));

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

	public UI_ToggleButton		toggleFriends;
	public UI_ToggleButton		toggleRequests;
	public UI_ToggleButton		toggleFacebook;
	public GameObject			objFriends;
	public GameObject			objRequests;
	public GameObject			objFacebook;

	GameObject					lastActive;

	#region Override
	protected override void Started ()
	{
		toggleFriends.AddEventListener(gameObject, "onFriends", string.Empty);
		toggleRequests.AddEventListener(gameObject, "onRequests", string.Empty);
		toggleFacebook.AddEventListener(gameObject, "onFacebook", string.Empty);
	}

	protected override void onBack ()
	{
		base.onBack ();
		Box_MoreProfile.instance.Show ();
	}
	/// <summary>
	/// lastActive persists across hides, so reopening the box keeps the tab last chosen.
	/// </summary>
	public override void Show ()
	{
		base.Show ();
		if(lastActive == null)
			onFriends ();
	}
	#endregion

	/// <summary>
	/// Unity's bool conversion of lastActive is false for null or a destroyed object, so the first
	/// switch skips deactivation.
	/// </summary>
	void onFriends ()
	{
		if (lastActive)
			lastActive.SetActive (false);
		objFriends.SetActive (true);
		lastActive = objFriends;
	}
	void onRequests ()
	{
		if (lastActive)
			lastActive.SetActive (false);
		objRequests.SetActive (true);
		lastActive = objRequests;
	}
	void onFacebook ()
	{
		if (lastActive)
			lastActive.SetActive (false);
		objFacebook.SetActive (true);
		lastActive = objFacebook;
	}
}
