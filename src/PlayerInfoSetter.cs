using UnityEngine;
using AldaRex;

/// <summary>
/// Shows the signed-in player's name, coins and gems on the menu's player bar.
/// </summary>
public class PlayerInfoSetter : MonoBehaviour
{
	public FontSelector txtName;
	public FontSelector txtCoins;
	public FontSelector txtGems;
	public UI_Image imgIcon;

	private static PlayerInfoSetter s_Instance = null;

	public static PlayerInfoSetter instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(PlayerInfoSetter)) as PlayerInfoSetter;
				if (s_Instance == null)
				{
					Debug.Log("Could not locate an PlayerInfoSetter object. \n You have to have exactly one PlayerInfoSetter in the scene.");
				}
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	// the bar follows each change of the player's credits, as the other player displays do
	void OnEnable()
	{
		PR_Events.onPlayerRefresh += onPlayerRefresh;
	}

	void OnDisable()
	{
		PR_Events.onPlayerRefresh -= onPlayerRefresh;
	}

	void onPlayerRefresh(bool val)
	{
		UpdateProfile();
	}

	public void UpdateProfile()
	{
		PR_Player player = PR_Player.Player;
		if (player == null)
			return;
		GlobalVariables.Player = player;
		if (txtName != null)
			txtName.SetText(player.name, false, ELanguage.None, false);
		if (txtCoins != null)
			txtCoins.SetText(player.credits.ToString(), false, ELanguage.None, false);
		if (txtGems != null)
			txtGems.SetText(player.gems.ToString(), false, ELanguage.None, false);
		if (imgIcon != null)
			imgIcon.LoadImage(player.fb_id, true, null);
	}
}
