/// <summary>
/// The encoding of a Myanmar text (PR_CodeConverter.DetectEncoding).
/// </summary>
public enum EncodingType
{
	None,
	Unicode,
	Zawgyi,
}
