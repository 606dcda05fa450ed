/*
 * Authorises a stored login session at startup and sends the player on to the next menu. Started
 * schedules Authorize one second later when a session exists but is not yet authorised. The
 * callback branches on the response code. Code 200 marks the player authorised, greets them for
 * three seconds, syncs offline caches, creates a missing referral code and opens the main menu.
 * Codes 401 or 402 clear the stored user and player and open the login menu. Any other code shows
 * the ban message. Message box codes 4, 3 and 5 come back through the OK and cancel handlers to
 * retry, open login or quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AldaRex;

public class Box_SSOLogin : HUDBox
{
	public FontSelector txtStatus;
	private static Box_SSOLogin s_Instance = null;
	
	public static Box_SSOLogin instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (Box_SSOLogin)) as Box_SSOLogin;
				if (s_Instance == null)
				{
					Debug.Log("Could not locate an Box_SSOLogin object. \n You have to have exactly one Box_SSOLogin in the scene.");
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
		base.Started();
		// only a stored session is authorised; without one the login menu signs in first
		if (!GlobalVariables.bAuthorised && PR_User.LoggedIn)
			Invoke("Authorize", 1.0f);
	}
	

	public override void  Hide ()
	{
		base.Hide ();
		// Hiding always fires the configurations-loaded event, including the automatic hide three
		// seconds after authorisation.
		PR_Events.FireConfigurationsLoaded(true);
	}
	
	public void Authorize()
	{
		Debug.Log("Authorizing account");
		BusyIndicatorBox.instance.Show();
		AldaRex.PR_User.Authorize(callbackAuthorize);
	}

	public bool isAuthorised()
	{
		return GlobalVariables.bAuthorised;
	}
	
	protected virtual int callbackAuthorize(WWW www)
	{
		BusyIndicatorBox.instance.Hide();
		if (string.IsNullOrEmpty(www.error))
		{
			Hashtable response = (Hashtable)MiniJSONL.jsonDecode(www.text);
			int code = PR_Utility.ParseInt(response, "code");
			Debug.Log("Status code : " + code);
			if (code == 200)
			{
				Debug.Log("Player authorized!");
				PR_Events.FireUserAuthorisedEvent(true);
				
				Show();
				Invoke("Hide", 3);
				GlobalVariables.bAuthorised = true;
				if (txtStatus != null)
				{
					txtStatus.SetText("Welcome " + AldaRex.PR_Player.Player.name, false, ELanguage.None, false);
					GlobalVariables.bAuthorised = true;
					
					PR_OfflineCacheManager.instance.SyncAllOfflineCaches();
					
					if (PlayerInfoSetter.instance)
					{
						PlayerInfoSetter.instance.UpdateProfile();
					}
				}
				// A missing referral code is filled with a six-character unique ID;
				// callbackUpdateReferralCode only reports failures.
				if (string.IsNullOrEmpty(GlobalVariables.Player.referral_code))
				{
					AldaRex.PR_Referral.UpdateReferralCode(PR_Config.GenerateUniqueID(6), callbackUpdateReferralCode);
				}
				Invoke("CreateMainMenu", 1.0f);
			}
			else if (code == 401 || code == 402)
			{
				// The stored user and player are wiped so the login menu starts from a signed-out
				// state.
				Invoke("CreateLoginMenu", 2);
				PR_Profile.User = string.Empty;
				PR_Profile.Player = string.Empty;
				PR_Events.FireUserAuthorisedEvent(false);
			}
			else
			{
				//if player is banned
				string title = Localisation.instance.GetText("ID_Warning");
				string reason = Localisation.instance.GetText(GlobalVariables.Player.banned_reason);
				string detail = string.Format ("{0}\n\nReason : {1}", Localisation.instance.GetText ("ID_BannedMessage"), reason);
				// With code 5 on this message box, both OK and cancel quit the application.
				UI_MessageBox.instance.Show(gameObject, title, detail, MessageBoxType.OK, 5);
			}
		}
		else
		{
			// A transport error offers a retry: OK on this box (code 4) calls Authorize again.
			Invoke ("ShowReconnectionBox", 1f);
		}
		return 0;
	}
	
	private void ShowReconnectionBox()
	{
		UI_MessageBox.instance.Show (gameObject, "ID_Warning","ID_NoInternetConnection", MessageBoxType.OK_CANCEL, 4, true);
	}
	
	void CreateMainMenu()
	{
		if (MainMenuManager.instance != null)
		{
			MainMenuManager.instance.CreateBox(MenuType.MainMenu);
		}
	}
	
	void CreateLoginMenu()
	{
		if (MainMenuManager.instance != null)
		{
			MainMenuManager.instance.CreateBox(MenuType.LoginMenu);
		}
	}
	
	/// <summary>
	/// Shows the busy indicator and starts logout. callbackLogout hides the indicator and fires the
	/// unauthorised event even when the request failed.
	/// </summary>
	IEnumerator LogoutBehaviour()
	{
		BusyIndicatorBox.instance.Show();
		AldaRex.PR_User.Logout(callbackLogout);
		yield return new WaitForSeconds(1);
	}
	
	void onMessageBoxOKClicked(int returnedCode)
	{
		if (returnedCode == 4)
		{
			//do it again
			Authorize();
		}
		else if (returnedCode == 3)
		{
			MainMenuManager.instance.CreateMenu(MenuType.LoginMenu);
		}
		else if (returnedCode == 5)
		{
			Application.Quit();
		}
		
	}
	
	void onMessageBoxCancelledClicked(int returnedCode)
	{
		if (returnedCode == 5)
		{
			Application.Quit ();
		}
	}
	
	private int callbackLogout(WWW www)
	{
		BusyIndicatorBox.instance.Hide();
		if (string.IsNullOrEmpty(www.error))
		{
			int code = -1;
			// The code is read, but logout goes ahead whatever its value.
			PR_Resource.LoadData(www.text, out code);
			
			PR_Profile.User = string.Empty;
			PR_Profile.Player = string.Empty;
			Box_MoreProfile.instance.Hide();
			Hide();
		}
		
		Debug.Log ("Creating login menu");
		PR_Events.FireUserAuthorisedEvent(false);
		return 0;
	}
	
	protected int callbackUpdateReferralCode(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			BusyIndicatorBox.instance.Hide();
			int code = -1;
			PR_Resource.LoadData(www.text, out code);
			
			if (code != PR_Resource.HTTP_OK)
			{
				//could not generate referral code
				UI_MessageBox.instance.Show(null, "Error", www.text, MessageBoxType.OK, -1);
			}
		}
		return 0;
	}
}
