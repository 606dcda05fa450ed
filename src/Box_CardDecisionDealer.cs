/*
 * A HUD box singleton that adds only the cached scene lookup; showing and hiding come from HUDBox.
 * instance logs and returns null when the scene holds none, and the cache is cleared on quit.
 */
using UnityEngine;

/// <summary>
/// The dealer's draw-or-keep box of a banker game.
/// </summary>
public class Box_CardDecisionDealer : HUDBox
{
	private static Box_CardDecisionDealer s_Instance = null;

	public static Box_CardDecisionDealer instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_CardDecisionDealer)) as Box_CardDecisionDealer;
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_CardDecisionDealer object. \n You have to have exactly one Box_CardDecisionDealer in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}
}
