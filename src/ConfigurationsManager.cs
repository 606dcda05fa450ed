using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;
using AldaRex;

/// <summary>
/// Keeps the application's configuration: the copy saved in the profile until the server's latest
/// arrives, then the latest (saved again, announced with PR_Events.onConfigurationsLoaded and
/// Messenger "OnConfigurationsUpdated").
/// </summary>
public class ConfigurationsManager : MonoBehaviour
{
	private static ConfigurationsManager s_Instance = null;

	public static ConfigurationsManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(ConfigurationsManager)) as ConfigurationsManager;
				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	protected JObject configuration = null;

	/// <summary>
	/// The configuration in use: the latest downloaded, else the saved copy, else empty.
	/// </summary>
	public JObject Configuration
	{
		get
		{
			if (configuration == null)
			{
				configuration = new JObject();
				if (!string.IsNullOrEmpty(PR_Profile.Configuration))
				{
					try
					{
						configuration = JObject.Parse(PR_Profile.Configuration);
					}
					catch (Exception)
					{
					}
				}
			}
			return configuration;
		}
	}

	public void DownloadLatestConfigurations()
	{
		Hashtable data = new Hashtable();
		PR_Resource.AddAppDetails(ref data);
		PR_Resource.Get("/configurations", data, callbackConfigurations);
	}

	public JArray GetGifts()
	{
		return PR_Utility.ParseArray(Configuration, "gifts");
	}

	protected virtual int callbackConfigurations(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			int status = -1;
			JObject data = PR_Resource.LoadJData(www.text, out status);
			if (status == PR_Resource.HTTP_OK)
			{
				configuration = data;
				PR_Profile.Configuration = data.ToString(Newtonsoft.Json.Formatting.None);
				PR_Profile.ConfigLastUpdateTime = DateTime.UtcNow.ToString();
				Debug.Log("Configurations updated");
				PR_Events.FireConfigurationsLoaded(true);
				Messenger<bool>.Invoke("OnConfigurationsUpdated", true);
			}
			else
			{
				Debug.Log(www.text);
			}
		}
		else
		{
			if (!PR_Config.bReleaseVersion)
				Debug.Log(www.error);
		}
		return 0;
	}
}
