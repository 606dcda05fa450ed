using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using AldaRex;

/// <summary>
/// This game's reading of the configuration: commission, Facebook bonuses, exchange rates, the
/// in-app purchase lists and the unlocked games; and the application record of the last check.
/// </summary>
public class MyConfigurationsManager : ConfigurationsManager
{
	private static MyConfigurationsManager s_Instance = null;

	public static new MyConfigurationsManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(MyConfigurationsManager)) as MyConfigurationsManager;
				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	public static MyConfigurationsManager Instance
	{
		get { return instance; }
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	/// <summary>
	/// Set by the main menu's application check.
	/// </summary>
	[NonSerialized]
	public PR_Application application = null;

	/// <summary>
	/// The share of winnings the house keeps, e.g. 0.05; 0 when the configuration has none.
	/// </summary>
	public float Commisions
	{
		get { return PR_Utility.ParseFloat(Configuration, "commision"); }
	}

	public int BonusFacebookShare
	{
		get { return PR_Utility.ParseInt(Configuration, "bonus_facebook_share"); }
	}

	public int BonusFacebookInvite
	{
		get { return PR_Utility.ParseInt(Configuration, "bonus_facebook_invite"); }
	}

	public float GetExchangeRateFromCoinsToGems()
	{
		return PR_Utility.ParseFloat(Configuration, "exchange_rate_coins_to_gems");
	}

	public float GetExchangeRateFromGemsToCoins()
	{
		return PR_Utility.ParseFloat(Configuration, "exchange_rate_gems_to_coins");
	}

	/// <summary>
	/// The in-app purchase items of a store tab (None means coins), from "iap_coins", "iap_gems"...
	/// </summary>
	public JArray GetIAPList(ShopItemType type)
	{
		if (type == ShopItemType.None)
			type = ShopItemType.Coins;
		return PR_Utility.ParseArray(Configuration, "iap_" + type.ToString().ToLower());
	}

	/// <summary>
	/// Whether the configuration's "unlocked_games" lists the game (by its enum name).
	/// </summary>
	public bool bIsGameUnlocked(GameType gameType)
	{
		foreach (JToken game in PR_Utility.ParseArray(Configuration, "unlocked_games"))
		{
			if (string.Equals(game.ToString(), gameType.ToString(), StringComparison.OrdinalIgnoreCase))
				return true;
		}
		return false;
	}
}
