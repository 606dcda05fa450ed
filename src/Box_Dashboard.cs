using UnityEngine;

/// <summary>
/// The dashboard with its tabs (news, socials...). The main menu closes while it is open; back brings the main menu back.
/// </summary>
public class Box_Dashboard : HUDBox
{
	private static Box_Dashboard s_Instance = null;

	public static Box_Dashboard instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_Dashboard)) as Box_Dashboard;
				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	public static Box_Dashboard Instance
	{
		get { return instance; }
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	[System.NonSerialized]
	public DashboarTabType curTab = DashboarTabType.None;

	/// <summary>
	/// Opens the dashboard on the given tab.
	/// </summary>
	public void ShowTab(DashboarTabType tab)
	{
		curTab = tab;
		Show();
	}

	// the tabs are the dashboard's children: hiding it switches the tab shown off, showing it switches that tab on
	// again (and it reloads)
	public override void Show()
	{
		base.Show();
		gameObject.SetActive(true);
	}

	public override void Hide()
	{
		base.Hide();
		gameObject.SetActive(false);
	}

	protected override void onBack()
	{
		Hide();
		MainMenuManager.instance.CreateBox(MenuType.MainMenu);
	}
}
