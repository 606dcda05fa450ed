using System;
using UnityEngine;

/// <summary>
/// The device's own profile values, each kept in PlayerPrefs under a key of the same name through the
/// BaseProfile helpers (the account's values are in AldaRex.PR_Profile).
/// </summary>
public class PlayerProfile : BaseProfile
{
	const string prefLifeStartTime = "LifeStartTime";
	const string prefLanguage = "Language";
	const string prefNeedSync = "NeedSync";

	// when the app first ran on this device; empty until then
	public static string LifeStartTime
	{
		get { return GetStringValue(prefLifeStartTime); }
		set { SetStringValue(prefLifeStartTime, value); }
	}

	// the chosen language's name ("English", "Myanmar", ...); empty until chosen
	public static string Language
	{
		get { return GetStringValue(prefLanguage); }
		set { SetStringValue(prefLanguage, value); }
	}

	// scores changed offline and not yet sent
	public static bool NeedSync
	{
		get { return GetBoolValue(prefNeedSync); }
		set { SetBoolValue(prefNeedSync, value); }
	}

	// first run on this device: start from clean prefs and mark the life start
	public static void ClearSavedData()
	{
		PlayerPrefs.DeleteAll();
		LifeStartTime = DateTime.UtcNow.ToString("o");
	}
}
