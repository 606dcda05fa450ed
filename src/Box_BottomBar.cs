using UnityEngine;

/// <summary>
/// The tab bar along the bottom of the menus: home and store. Changing tab tells every open
/// bottom tab box (Messenger "TabButtonChanged") to close.
/// </summary>
public class Box_BottomBar : HUDBox
{
	private static Box_BottomBar s_Instance = null;

	public static Box_BottomBar instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_BottomBar)) as Box_BottomBar;
				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	public static Box_BottomBar Instance
	{
		get { return instance; }
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public UI_Button btnHome;
	public UI_Button btnStore;

	protected override void Started()
	{
		base.Started();
		btnHome.AddEventListener(gameObject, "onHome", "onSelectionChanged");
		btnStore.AddEventListener(gameObject, "onStore", "onSelectionChanged");
	}

	/// <summary>
	/// Bots play without the bar: its buttons stop answering.
	/// </summary>
	public void DeActivateButtons()
	{
		btnHome.gameObject.SetActive(false);
		btnStore.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes the open tab box and opens the store on the given tab.
	/// </summary>
	public void GoToStore(ShopItemType shopItemType)
	{
		Messenger<bool>.Invoke("TabButtonChanged", true);
		Box_Shop.instance.Show(shopItemType);
		// the hidden store heard the change too: it is the box being opened, not one to close
		Box_Shop.instance.CancelInvoke("CheckTabBox");
	}

	/// <summary>
	/// Back to the home tab: the open tab box closes.
	/// </summary>
	public void GoBackToMain()
	{
		Messenger<bool>.Invoke("TabButtonChanged", true);
	}

	void onHome()
	{
		GoBackToMain();
	}

	void onStore()
	{
		GoToStore(ShopItemType.None);
	}
}
