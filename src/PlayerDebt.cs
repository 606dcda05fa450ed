/// <summary>
/// A player's debt of a Show betting round (the RoundDebts room property, by user id).
/// </summary>
public class PlayerDebt
{
	public string userID;
	public double debt;

	public PlayerDebt(string userID, double debt)
	{
		this.userID = userID;
		this.debt = debt;
	}
}
