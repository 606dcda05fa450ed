using UnityEngine;

/// <summary>
/// The table's HUD: the menu that is up while the player sits at a table (MenuType.IngameHUDMenu in the
/// Menu scene, IngameMenuType.HUDMenu in a game scene). SummaryMenu takes it down when the summary comes up.
/// </summary>
public class InGameHUDMenu : Menu
{
	private static InGameHUDMenu s_Instance = null;

	public static InGameHUDMenu instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(InGameHUDMenu)) as InGameHUDMenu;
				if (s_Instance == null)
					Debug.Log("Could not locate an InGameHUDMenu object. \n You have to have exactly one InGameHUDMenu in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public override void SetupMenu()
	{
		base.SetupMenu();
		Debug.Log("Table HUD up: " + GlobalVariables.gameType + (PhotonNetwork.room != null ? " in room " + PhotonNetwork.room.Name : string.Empty));
	}

	// back: the pause box, whose quit leaves the table
	protected override void onBack()
	{
		Box_Pause.instance.Show();
	}
}
