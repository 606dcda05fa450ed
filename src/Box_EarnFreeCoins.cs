/*
 * Offers free-coin actions: rating the game, sharing through the device share sheet or Facebook,
 * inviting Facebook friends and watching a rewarded video. When a Facebook action needs a login,
 * it starts the login and sets bSharing or bInviting. The onUserRegistered handler, subscribed
 * only while the script is enabled, then clears the flag and runs that action again. Show fills
 * the share and invite labels with the bonus amounts from the configuration manager.
 */
using UnityEngine;
using AldaRex;
using Facebook.Unity;

public class Box_EarnFreeCoins : HUDBox
{
	public UI_Button btnRateGame;
	public UI_Button btnShareOnMessenger;
	public UI_Button btnShareOnFacebook;   
	public UI_Button btnInviteFriends;
	public UI_Button btnWatchVideo;
	public FontSelector txtFBShare;
	public FontSelector txtFBInvite;
	
	/// <summary>
	/// Pending-action flags set before a Facebook login. At most one is acted on per registration
	/// event, and sharing is checked first.
	/// </summary>
	private bool bSharing;
	private bool bInviting;
	private int friendsInvited;
	private static Box_EarnFreeCoins s_Instance = null;
	
	public static Box_EarnFreeCoins instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (Box_EarnFreeCoins)) as Box_EarnFreeCoins;
				if (s_Instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}
			return s_Instance;
		}
	}
	
	void OnApplicationQuit() 
	{
		s_Instance = null;
	}
	
	protected override void Started()
	{
		btnRateGame.AddEventListener(gameObject, "onRateGame", "onSelectionChanged");
		
		btnShareOnMessenger.AddEventListener(gameObject, "onShareOnMessenger", "onSelectionChanged");
		btnShareOnFacebook.AddEventListener(gameObject, "onShareOnFacebook", "onSelectionChanged");
		btnInviteFriends.AddEventListener(gameObject, "onInviteFriends", "onSelectionChanged");
		btnWatchVideo.AddEventListener(gameObject, "onWatchVideo", "onSelectionChanged");

		// The rewarded-video button is hidden when the network country code is "mm".
		if (PR_NativeWrapper.NetworkCountryISO == "mm")
		{
			btnWatchVideo.gameObject.SetActive(false);
		}
	}

	public override void Show()
	{
		base.Show();
		// Each localised text is a format string whose placeholder receives the configured bonus
		// amount.
		string shareBonusText = string.Format (Localisation.instance.GetText ("ID_Free_FBShare"), MyConfigurationsManager.instance.BonusFacebookShare);
		string inviteBonusText = string.Format (Localisation.instance.GetText ("ID_Free_FBInvite"), MyConfigurationsManager.instance.BonusFacebookInvite);
		
		txtFBShare.SetText(shareBonusText, false, ELanguage.None, false);
		txtFBInvite.SetText(inviteBonusText, false, ELanguage.None, false);
	}

	protected override void OnScriptEnable()
	{
		base.OnScriptEnable ();
		// Subscribing on enable and unsubscribing on disable stops a disabled box from reacting to
		// registrations.
		PR_Events.onUserRegistered += onUserRegistered;
	}

	protected override void OnScriptDisable()
	{
		base.OnScriptDisable ();
		PR_Events.onUserRegistered -= onUserRegistered;
	}

	private void onRateGame()
	{
		Application.OpenURL(Config_Links.GetStoreLink());
	}

	private void onShareOnMessenger()
	{
		string message = Localisation.instance.GetText("ID_SharingMessage", ELanguage.Myanmar_Zawgyi);
		string caption = Localisation.instance.GetText("ID_Show", ELanguage.Myanmar_Zawgyi);

		// The share uses message as its subject and the store link as its text.
		new NativeShare()
			.SetSubject(message)
				.SetText(Config_Links.GetStoreLink())
				.Share();
	}

	private void onShareOnFacebook()
	{
		if (FB.IsLoggedIn)
		{
			FacebookManager.instance.ShareOnFacebook("ID_Show", "ID_SharingMessage");
		}
		else
		{
			AldaRex.AldaRex.LoginWithFacebook();
			bSharing = true;
		}
	}

	private void onInviteFriends()
	{
		if (FB.IsLoggedIn)
		{
			FacebookManager.instance.InviteFriends("ID_Show", "ID_SharingMessage");
		}
		else
		{
			AldaRex.AldaRex.LoginWithFacebook();
			bInviting = true;
		}
	}

	/// <summary>
	/// Login finishes asynchronously, so the pending action resumes here. Clearing the flag first
	/// stops a second registration from repeating it.
	/// </summary>
	private void onUserRegistered(bool val)
	{
		if (bSharing)
		{
			bSharing = false;
			onShareOnFacebook();
		}
		else if (bInviting)
		{
			bInviting = false;
			onInviteFriends();
		}
	}

	private void onFillSurvey()
	{
		GlobalVariables.lastMenu = MenuType.DashboardMenu;
		Box_Dashboard.instance.Hide ();
	}

	private void onWatchVideo()
	{
		FacebookManager.instance.WatchRewardedAds();
	}

	
	protected override void onBack ()
	{
		Hide();
		MainMenuManager.instance.CreateBox(MenuType.MainMenu);
	}
}
