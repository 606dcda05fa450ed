using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// The game's texts by id ("ID_Warning", ...) in each language. The texts of a language ship as the data
/// file Localisation/&lt;language&gt; (a JSON object id -> text); an id without a text there is shown as
/// the id itself. The current language is the profile's (PlayerProfile.Language), Myanmar by default.
/// </summary>
public class Localisation
{
	private static Localisation s_Instance = null;

	public static Localisation instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new Localisation();
			}
			return s_Instance;
		}
	}

	public static Localisation Instance
	{
		get { return instance; }
	}

	private Dictionary<ELanguage, Dictionary<string, string>> texts = new Dictionary<ELanguage, Dictionary<string, string>>();

	public ELanguage Language
	{
		get
		{
			ELanguage language;
			if (Enum.TryParse(PlayerProfile.Language, true, out language) && language != ELanguage.None)
				return language;
			return ELanguage.Myanmar;
		}
	}

	public string GetText(string id, ELanguage language = ELanguage.None)
	{
		if (string.IsNullOrEmpty(id))
			return id;
		if (language == ELanguage.None)
			language = Language;

		string text;
		if (GetTexts(language).TryGetValue(id, out text))
			return text;
		return id;
	}

	Dictionary<string, string> GetTexts(ELanguage language)
	{
		Dictionary<string, string> table;
		if (texts.TryGetValue(language, out table))
			return table;

		table = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Localisation/" + language);
		if (asset != null && !string.IsNullOrEmpty(asset.text))
		{
			foreach (JProperty entry in JObject.Parse(asset.text).Properties())
			{
				table[entry.Name] = (string)entry.Value;
			}
		}
		texts[language] = table;
		return table;
	}
}
