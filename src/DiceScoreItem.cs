/// <summary>
/// A player's row on the dice summary (Box_Summary), taken back to the pool when the summary shows again.
/// </summary>
public class DiceScoreItem : PoolObject
{
}
