/// <summary>
/// Who drives this client (GlobalVariables.controllerType): a person, or a bot (Box_CatchDraw,
/// Box_ShowRaise and Box_BetWindow decide for it).
/// </summary>
public enum ControllerType
{
	Player,
	Bot,
	Master,
	Local,
	Human,
	Tablet
}
