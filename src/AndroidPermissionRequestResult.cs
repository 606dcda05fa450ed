/// <summary>
/// Android's answer to one permission request, as the phone's plug-in reports it through
/// PR_Events.OnAndroidPermissionCallback.
/// </summary>
public class AndroidPermissionRequestResult
{
	public string Permission = string.Empty;
	public AndroidPermissions.StatusResponse Status = AndroidPermissions.StatusResponse.PERMISSION_RESPONSE_CAN_REQUEST;
	public int RawStatus = 0;
	/// <summary>
	/// The player chose "don't ask again": only the app settings can grant it now.
	/// </summary>
	public bool NeverAskAgain = false;

	public AndroidPermissionRequestResult(string permission, int rawStatus, bool neverAskAgain)
	{
		Permission = permission;
		RawStatus = rawStatus;
		Status = (AndroidPermissions.StatusResponse)rawStatus;
		NeverAskAgain = neverAskAgain;
	}
}
