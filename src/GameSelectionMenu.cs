using UnityEngine;

/// <summary>
/// Game selection for the game that GlobalVariables.gameType names (its stake buttons lead on to
/// Box_ChooseDifficulty). Back returns to the main menu.
/// </summary>
public class GameSelectionMenu : Menu
{
	protected override void onBack()
	{
		DestroyMenu();
		MainMenuManager.instance.CreateBox(MenuType.MainMenu);
	}
}
