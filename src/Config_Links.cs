using UnityEngine;
using AldaRex;

/// <summary>
/// The links the game hands out: its store page (rating, sharing) and its icon for shared posts.
/// </summary>
public static class Config_Links
{
	public static string GetStoreLink()
	{
		return "https://play.google.com/store/apps/details?id=" + Application.identifier;
	}

	/// <summary>
	/// The game's icon, as the game's web server serves it.
	/// </summary>
	public static string Icon_Link
	{
		get { return PR_Config.ServerURL + "/images/icon.png"; }
	}
}
