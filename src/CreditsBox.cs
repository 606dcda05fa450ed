/*
 * Credits panel with a singleton accessor that finds it in the scene; back navigation goes
 * straight to the base box behaviour.
 */
using UnityEngine;
using AldaRex;

public class CreditsBox : HUDBox 
{
	static CreditsBox s_Instance = null;
	public static CreditsBox instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(CreditsBox)) as CreditsBox;
				if (CreditsBox.s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	protected override void onBack()
	{
		base.onBack ();
	}
}
