/// <summary>
/// The dashboard's tabs.
/// </summary>
public enum DashboarTabType
{
	None,
	Socials
}
