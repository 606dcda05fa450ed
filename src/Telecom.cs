/// <summary>
/// The phone number that a carrier-billed payment charges (GlobalVariables.telecom), set by the screen
/// that starts the payment.
/// </summary>
public class Telecom
{
	public string number = string.Empty;
}
