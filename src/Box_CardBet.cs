using UnityEngine;

/// <summary>
/// The bet box of a banker game (Shan Koe Mee, Twenty-One, Koe Mee), as the seat's timer and the round
/// name it: Box_BetWindow is that box. A player who lets it run out (onFold) sits the round out with no
/// bet (-1).
/// </summary>
public class Box_CardBet : HUDBox
{
	private static Box_CardBet s_Instance = null;

	public static Box_CardBet instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_CardBet)) as Box_CardBet;
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_CardBet object. \n You have to have exactly one Box_CardBet in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	// while the box is up (read by the seat when its timer runs out)
	public new bool bActive
	{
		get { return base.bActive; }
	}

	public void onFold()
	{
		Hide();
		Box_MyAvater.instance.StopTimer();
		PhotonCardgameManager.instance.PlayerBetPlaced(PhotonNetwork.player, -1);
	}
}
