/// <summary>
/// Android's answers about a permission, as PR_NativeWrapper.GetPermissionStatus returns them.
/// </summary>
public static class AndroidPermissions
{
	public enum StatusResponse
	{
		PERMISSION_RESPONSE_GRANTED = 0,
		PERMISSION_RESPONSE_CAN_REQUEST = 1,
		PERMISSION_RESPONSE_DENIED = 2
	}
}
