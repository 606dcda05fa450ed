/// <summary>
/// Return codes of the clan boxes' message boxes (onMessageBoxOKClicked).
/// </summary>
public enum ClanMessageCode
{
	RetryConnection = 1,
	DestroyClan,
	LeftClan,
	Distribute,
	DonateSucessful
}
