using System;
using UnityEngine;

/// <summary>
/// Puts up the menus of a game scene (the table's HUD, the summary), one at a time, as MainMenuManager
/// does in the Menu scene.
/// </summary>
public class IngameMenuManager : MonoBehaviour
{
	private static IngameMenuManager s_Instance = null;

	public static IngameMenuManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(IngameMenuManager)) as IngameMenuManager;
				if (s_Instance == null)
					Debug.Log("Could not locate an IngameMenuManager object. \n You have to have exactly one IngameMenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	private Menu curMenu = null;

	public void CreateBox(IngameMenuType menuType)
	{
		if (curMenu != null)
		{
			curMenu.DestroyMenu();
		}
		curMenu = null;
		Type menuClass = MainMenuManager.GetMenuClass(menuType.ToString());
		if (menuClass == null)
		{
			Debug.LogWarning("IngameMenuManager: there is no menu " + menuType);
			return;
		}
		GameObject menuObject = new GameObject(menuClass.Name);
		menuObject.transform.SetParent(transform);
		curMenu = menuObject.AddComponent(menuClass) as Menu;
		Debug.Log("Menu coming up: " + menuType + " (" + menuClass.Name + ")");
	}
}
