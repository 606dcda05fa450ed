/// <summary>
/// Status codes that the game's web server puts in the "code" of its answers.
/// </summary>
public enum EResponse
{
	OK = 200,
}
