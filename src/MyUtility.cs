using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Money text and profile pictures as the table and the boxes show them; the deck shuffle.
/// </summary>
public static class MyUtility
{
	/// <summary>
	/// 1234567 gives "1,234,567"; bShort gives "1.2M" (K, M and B, one decimal at most).
	/// </summary>
	public static string toShortCurrency(this long value, bool bShort = false)
	{
		if (!bShort)
		{
			return value.ToString("#,0");
		}
		long abs = System.Math.Abs(value);
		if (abs >= 1000000000)
			return (value / 1000000000d).ToString("0.#") + "B";
		if (abs >= 1000000)
			return (value / 1000000d).ToString("0.#") + "M";
		if (abs >= 1000)
			return (value / 1000d).ToString("0.#") + "K";
		return value.ToString();
	}

	public static string toShortCurrency(this int value, bool bShort = false)
	{
		return toShortCurrency((long)value, bShort);
	}

	/// <summary>A bank's money in the table's currency: gems are the credits / 20.</summary>
	public static string GetBankerCurrency(int money)
	{
		if (!GlobalVariables.bIsCoins)
			money = money / 20;
		return toShortCurrency(money);
	}

	/// <summary>Shuffles the list in place (a deck).</summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	/// <summary>The signed-in player's profile picture.</summary>
	public static string ProfileIconURL()
	{
		return ProfileIconURL(PhotonNetwork.player);
	}

	/// <summary>A player's profile picture, as the player published it (ProfileIconURL player property).</summary>
	public static string ProfileIconURL(PhotonPlayer player)
	{
		if (player == null)
			return string.Empty;
		string url = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.ProfileIconURL);
		return url == null ? string.Empty : url;
	}

	/// <summary>A player's profile picture, as the player published it (profile_icon_url of its key_value_data).</summary>
	public static string ProfileIconURL(AldaRex.PR_Player player)
	{
		return player == null ? string.Empty : AldaRex.PR_Utility.ParseString(player.key_value_data, PhotonEnums.Player.ProfileIconURL, false);
	}
}
