/// <summary>
/// Return codes of the game's own message boxes (onMessageBoxOKClicked), apart from each box's own codes.
/// </summary>
public enum SystemMessageBoxCode
{
	UnexpectedError = 1000
}
