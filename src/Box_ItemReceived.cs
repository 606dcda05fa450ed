/*
 * A HUD box singleton that shows a claimed item's title and a single reward amount with the
 * matching icon. It is found and cached the same way as the other boxes.
 */
using UnityEngine;
using AldaRex;

/// <summary>
/// Shows what a claimed item gave: its title and the coins or gems.
/// </summary>
public class Box_ItemReceived : HUDBox
{
	private static Box_ItemReceived s_Instance = null;

	public static Box_ItemReceived instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_ItemReceived)) as Box_ItemReceived;
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_ItemReceived object. \n You have to have exactly one Box_ItemReceived in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public FontSelector txtTitle;
	public FontSelector txtAmount;
	public GameObject objCoins;
	public GameObject objGems;

	public void Show(PR_ClaimableItem item)
	{
		base.Show();
		txtTitle.SetText(item.title, false);
		// Coins take priority: when credits is above zero, only the coin icon and the credit
		// amount show. Otherwise the gem icon shows if gems is above zero, and the amount shows
		// gems even when it is zero or less, with no icon at all. For example, credits 0 and gems
		// 5 shows the gem icon and "5".
		objCoins.SetActive(item.credits > 0);
		objGems.SetActive(item.credits <= 0 && item.gems > 0);
		txtAmount.SetText((item.credits > 0 ? item.credits : item.gems).ToString(), false);
	}
}
