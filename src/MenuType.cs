/// <summary>
/// The menus MainMenuManager creates in the Menu scene. A menu is a GameObject carrying the class named
/// like the value (or "My" + the value, as MyMainMenu for MainMenu).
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
