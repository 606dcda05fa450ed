/// <summary>
/// The menus MainMenuManager creates in the Menu scene. A menu is a GameObject carrying the Menu class
/// named after the value (MainMenuManager.GetMenuClass: LoginMenu, MyMainMenu, Menu_SocialRooms, ...).
/// </summary>
public enum MenuType
{
	None,
	LoginMenu,
	MainMenu,
	GameSelectionMenu,
	DashboardMenu,
	LeaderboardMenu,
	TournamentMenu,
	BossFightMenu,
	ClanWarMenu,
	DailyQuestsMenu,
	HelpMenu,
	ChatMenu,
	ChatListMenu,
	ShopMenu,
	OtherProfileMenu,
	SocialRoomsMenu,
	PrivateRoomsMenu,
	JoinRoomsMenu,
	MoreRoomsMenu,
	PlayWithFriendsMenu,
	IngameHUDMenu
}
