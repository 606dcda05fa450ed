/// <summary>
/// Who drives this client (GlobalVariables.controllerType): a person, or a bot (Box_CatchDraw,
/// Box_ShowRaise and Box_BetWindow decide for it). The table boxes also name the person at this
/// device Local or Human: one value under three names.
/// </summary>
public enum ControllerType
{
	Player,
	Bot,
	Master,
	Tablet,
	Local = Player,
	Human = Player
}
