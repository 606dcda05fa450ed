using UnityEngine;

/// <summary>
/// Scene-wide holder of the icon, badge and clan logo sprites.
/// </summary>
public class IconManager : MonoBehaviour
{
	public Sprite[] Icons;
	public Sprite[] Badges;
	public Sprite[] ClanLogos;

	private static IconManager s_Instance = null;

	public static IconManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(IconManager)) as IconManager;
				if (s_Instance == null)
					Debug.Log("Could not locate an IconManager object. \n You have to have exactly one IconManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	/// <summary>
	/// The clan logo whose sprite is named logo_type; the first logo when none is.
	/// </summary>
	public Sprite GetClanLogoFromString(string logo_type)
	{
		if (ClanLogos == null || ClanLogos.Length == 0)
			return null;
		foreach (Sprite logo in ClanLogos)
		{
			if (logo != null && logo.name == logo_type)
				return logo;
		}
		return ClanLogos[0];
	}
}
