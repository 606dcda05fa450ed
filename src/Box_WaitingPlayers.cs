/*
 * Shows the waiting-for-players panel. The same call hides all avatar cards, the Texas card points
 * and the raise box, so no table state from the previous round stays visible.
 */
using UnityEngine;
using AldaRex;

public class Box_WaitingPlayers : HUDBox 
{  
	static Box_WaitingPlayers s_Instance = null;
	public static Box_WaitingPlayers instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(Box_WaitingPlayers)) as Box_WaitingPlayers;
				if (Box_WaitingPlayers.s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public override void Show ()
	{

		base.Show ();
		AvaterCardManager.instance.HideAllCards ();

		CardsTexasManager.instance.HideCardPoints ();
		Box_ShowRaise.instance.Hide ();
	}
}
