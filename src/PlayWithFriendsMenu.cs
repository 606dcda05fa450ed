using UnityEngine;

/// <summary>
/// Playing with friends (from a stake's play-with-friends button). Play makes this player the owner of a new
/// room of the chosen game, where RoomInfoManager seats him and tells his friends that the room is ready. Back
/// returns to the main menu.
/// </summary>
public class PlayWithFriendsMenu : Menu
{
	public UI_Button btnPlay;

	protected override void Started()
	{
		base.Started();
		btnPlay.AddEventListener(gameObject, "onPlay", "onSelectionChanged");
	}

	protected override void onBack()
	{
		DestroyMenu();
		MainMenuManager.instance.CreateBox(MenuType.MainMenu);
	}

	void onPlay()
	{
		GlobalVariables.bLobbyRoomOwner = true;
		PhotonRoomInfoManager.instance.InitialiseCardGameScripts();
		RoomInfoManager.instance.JoinRandomRoom(GlobalVariables.environment);
	}
}
