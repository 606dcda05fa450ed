using System;
using UnityEngine;
using AldaRex;

/// <summary>
/// Shortcuts to the signed-in player's balance.
/// </summary>
public static class PlayerUtility
{
	/// <summary>
	/// The credits the signed-in player has (0 when nobody is signed in).
	/// </summary>
	public static int GetPlayerCreditsLeft()
	{
		PR_Player player = GlobalVariables.Player != null ? GlobalVariables.Player : PR_Player.Player;
		return player == null ? 0 : (int)player.credits;
	}

	public static void AddCredits(int amount, string reason, string detail, Func<WWW, int> callbackFunction)
	{
		PR_PlayerBase.AddCredits(amount, reason, detail, callbackFunction);
	}
}
