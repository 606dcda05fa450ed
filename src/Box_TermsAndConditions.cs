using UnityEngine;
using AldaRex;

/// <summary>
/// The terms and conditions, shown on a player's first visit to the main menu until accepted.
/// </summary>
public class Box_TermsAndConditions : HUDBox
{
	private static Box_TermsAndConditions s_Instance = null;

	public static Box_TermsAndConditions instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_TermsAndConditions)) as Box_TermsAndConditions;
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

	public UI_Button btnAccept;

	protected override void Started()
	{
		base.Started();
		btnAccept.AddEventListener(gameObject, "onAccept", "onSelectionChanged");
	}

	/// <summary>
	/// Accepting is remembered, so the box does not come back.
	/// </summary>
	void onAccept()
	{
		PR_Profile.IsTermsAndConditionsShowed = true;
		Hide();
	}
}
