using UnityEngine;

/// <summary>
/// Game selection: one LevelSelectionButton for each game of the lobby; a button's play leads on to
/// Box_ChooseDifficulty (or the Roulette and Slot scenes). On setup the buttons check which games are
/// unlocked (Messenger "CheckGameActive"). Back returns to the main menu.
/// </summary>
public class GameSelectionMenu : Menu
{
	private static readonly GameType[] games = { GameType.ShanKoeMee, GameType.Blackjack, GameType.KoeMee, GameType.BuuGyi,
		GameType.Show, GameType.TexasPoker, GameType.DiceTraditional, GameType.Slot, GameType.Roulette };

	protected override void Started()
	{
		base.Started();
		foreach (GameType game in games)
		{
			GameObject item = new GameObject(game.ToString());
			item.transform.SetParent(transform);
			item.AddComponent<LevelSelectionButton>().gameType = game;
		}
	}

	public override void SetupMenu()
	{
		base.SetupMenu();
		Messenger<bool>.Invoke("CheckGameActive", true);
	}

	protected override void onBack()
	{
		DestroyMenu();
		MainMenuManager.instance.CreateBox(MenuType.MainMenu);
	}
}
