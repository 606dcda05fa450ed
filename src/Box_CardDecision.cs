using UnityEngine;

/// <summary>
/// The draw-or-keep box of a banker game, as the seat's timer names it: Box_CatchDraw is that box, and
/// onCheck, the automatic move when the turn runs out, keeps the cards in hand.
/// </summary>
public abstract class Box_CardDecision : HUDBox
{
	private static Box_CardDecision s_Instance = null;

	public static Box_CardDecision instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_CardDecision)) as Box_CardDecision;
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_CardDecision object. \n You have to have exactly one Box_CardDecision in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public abstract void onCheck();
}
