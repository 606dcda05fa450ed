using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;
using AldaRex;

/// <summary>
/// The game's side of Facebook: sharing the game and inviting friends, each rewarded with the
/// coins the configuration names once Facebook reports it done; and the rewarded video.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	private static FacebookManager s_Instance = null;

	public static FacebookManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(FacebookManager)) as FacebookManager;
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

	public void ShareOnFacebook(string titleID, string messageID)
	{
		string link = Config_Links.GetStoreLink();
		string linkname = Localisation.instance.GetText(titleID);
		string description = Localisation.instance.GetText(messageID);
		FB.ShareLink(new Uri(link), linkname, description, new Uri(Config_Links.Icon_Link), onShareResult);
	}

	public void InviteFriends(string titleID, string messageID)
	{
		string title = Localisation.instance.GetText(titleID);
		string message = Localisation.instance.GetText(messageID);
		FB.AppRequest(message, null, new List<object>() { "app_non_users" }, null, 50, string.Empty, title, onInviteResult);
	}

	/// <summary>
	/// No video network is wired into this build, so no video is ever ready and nothing is given.
	/// </summary>
	public void WatchRewardedAds()
	{
		Debug.Log("No rewarded video is available");
		ToastBox.instance.Show("ID_NoVideoAvailable", true);
	}

	void onShareResult(IShareResult result)
	{
		if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Facebook share not done : " + result.Error);
			return;
		}
		int bonus = MyConfigurationsManager.instance.BonusFacebookShare;
		PR_PlayerBase.AddCredits(bonus, "facebook_share", "facebook_share", callbackReward);
	}

	void onInviteResult(IAppRequestResult result)
	{
		if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || result.To == null)
		{
			Debug.Log("Facebook invite not done : " + result.Error);
			return;
		}
		int count = result.To.Count();
		if (count > 0)
		{
			int bonus = MyConfigurationsManager.instance.BonusFacebookInvite * count;
			PR_PlayerBase.AddCredits(bonus, "facebook_invite", "facebook_invite", callbackReward);
		}
	}

	int callbackReward(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
			ToastBox.instance.Show("ID_Congratulations", true);
		else
			Debug.Log(www.error);
		return 0;
	}
}
