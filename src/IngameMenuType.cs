/// <summary>
/// The menus IngameMenuManager creates in a game scene.
/// </summary>
public enum IngameMenuType
{
	HUDMenu,
	SummaryMenu
}
