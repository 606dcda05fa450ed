// Replacement of Photon's client library (PUN): AuthenticationValues; the stand-in uses the UserId only (it is
// the id that FindFriends looks for and that PhotonPlayer.UserId shows).
public class AuthenticationValues
{
	public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
	public string AuthGetParameters;
	public object AuthPostData;
	public string Token;
	public string UserId;

	public AuthenticationValues() { }

	public AuthenticationValues(string userId)
	{
		UserId = userId;
	}

	public override string ToString()
	{
		return string.Format("AuthenticationValues UserId: {0}", UserId);
	}
}
