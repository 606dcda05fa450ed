using UnityEngine;
using AldaRex;

/// <summary>
/// The sign-in screen (MenuType.LoginMenu). Its one job: sign in with Facebook, at once when it comes
/// up (unless the player has just logged out) and again with its button; once the game server has
/// registered the account and opened a session, the session is authorised (Box_SSOLogin), which
/// welcomes the player and goes on to the main menu.
/// </summary>
public class LoginMenu : Menu
{
	private static LoginMenu s_Instance = null;

	public UI_Button btnFacebook;

	public static LoginMenu instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(LoginMenu)) as LoginMenu;
				if (s_Instance == null)
					Debug.Log("Could not locate an LoginMenu object. \n You have to have exactly one LoginMenu in the scene.");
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
		btnFacebook.AddEventListener(gameObject, "onFacebook", "onSelectionChanged");
	}

	public override void SetupMenu()
	{
		base.SetupMenu();
		if (!PR_User.LoggedIn && !PR_User.bSignedOut)
			onFacebook();
	}

	protected override void OnScriptEnable()
	{
		base.OnScriptEnable();
		PR_Events.onUserRegistered += onUserRegistered;
	}

	protected override void OnScriptDisable()
	{
		base.OnScriptDisable();
		PR_Events.onUserRegistered -= onUserRegistered;
	}

	void onFacebook()
	{
		Debug.Log("Signing in with Facebook");
		AldaRex.AldaRex.LoginWithFacebook();
	}

	void onUserRegistered(bool val)
	{
		if (!val)
			return;
		DestroyMenu();
		GlobalVariables.bAuthorised = false;
		Box_SSOLogin.instance.Authorize();
	}
}
