/// <summary>
/// The buttons of a UI_MessageBox: OK only, or OK and Cancel.
/// </summary>
public enum MessageBoxType
{
	OK,
	OK_CANCEL
}
