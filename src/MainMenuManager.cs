using System;
using UnityEngine;
using AldaRex;

/// <summary>
/// Puts up the menus of the Menu scene, one at a time. A menu is a GameObject under the manager that
/// carries the menu class of the MenuType (see GetMenuClass); CreateMenu/CreateBox take the current menu
/// down and put the named one up, DestroyBox only takes the current one down. On start the manager puts
/// up the login menu when no account is signed in (a stored session goes through Box_SSOLogin first).
/// </summary>
public class MainMenuManager : MonoBehaviour
{
	private static MainMenuManager s_Instance = null;

	public static MainMenuManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(MainMenuManager)) as MainMenuManager;
				if (s_Instance == null)
					Debug.Log("Could not locate an MainMenuManager object. \n You have to have exactly one MainMenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	public static MainMenuManager Instance
	{
		get { return instance; }
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	private Menu curMenu = null;

	// A stored session is authorised first: Box_SSOLogin then puts up the main menu, or the login menu. Back
	// from a game (the scene loaded again), an authorised session has the main menu at once.
	void Start()
	{
		if (!PR_User.LoggedIn)
			CreateMenu(MenuType.LoginMenu);
		else if (GlobalVariables.bAuthorised)
			CreateMenu(MenuType.MainMenu);
	}

	public void CreateMenu(MenuType menuType)
	{
		CreateBox(menuType);
	}

	public void CreateBox(MenuType menuType)
	{
		// the main menu needs a signed-in account (after a log out: the login menu)
		if (menuType == MenuType.MainMenu && !PR_User.LoggedIn)
			menuType = MenuType.LoginMenu;
		Type menuClass = GetMenuClass(menuType.ToString());
		if (menuClass == null)
		{
			// a screen that the files hold as a box of the scene (DashboardMenu: Box_Dashboard, HelpMenu: Box_Help)
			Type boxClass = typeof(MainMenuManager).Assembly.GetType("Box_" + menuType.ToString().Replace("Menu", ""), false);
			HUDBox box = boxClass == null ? null : FindObjectOfType(boxClass, true) as HUDBox;
			if (box == null)
			{
				Debug.LogWarning("MainMenuManager: there is no menu " + menuType);
				return;
			}
			DestroyBox();
			box.Show();
			Debug.Log("Box coming up: " + menuType + " (" + boxClass.Name + ")");
			return;
		}
		DestroyBox();
		GameObject menuObject = new GameObject(menuClass.Name);
		menuObject.transform.SetParent(transform);
		curMenu = menuObject.AddComponent(menuClass) as Menu;
		Debug.Log("Menu coming up: " + menuType + " (" + menuClass.Name + ")");
	}

	public void DestroyBox()
	{
		if (curMenu != null)
		{
			curMenu.DestroyMenu();
		}
		curMenu = null;
	}

	/// <summary>
	/// The game's Menu class for a menu name: the class of that name, or one named after it in the
	/// game's other ways: "My" + name (MyMainMenu), "InGame" + name (InGameHUDMenu), "Menu_" + name
	/// without "Menu" (Menu_SocialRooms), or the plural (LeaderboardsMenu), in any case (IngameHUDMenu:
	/// InGameHUDMenu). Null when there is none.
	/// </summary>
	public static Type GetMenuClass(string name)
	{
		string stem = name.EndsWith("Menu") ? name.Substring(0, name.Length - 4) : name;
		string[] candidates = { name, "My" + name, "InGame" + name, "Menu_" + stem, stem + "sMenu" };
		foreach (string candidate in candidates)
		{
			Type type = typeof(MainMenuManager).Assembly.GetType(candidate, false, true);
			if (type != null && typeof(Menu).IsAssignableFrom(type))
				return type;
		}
		return null;
	}
}
