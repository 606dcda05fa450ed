using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A place to bet on the roulette table: a tap tells RouletteHUDMenu (Messenger "onBetClicked"), which
/// puts the current chip at finalPos. betTypes[0] is what the bet covers; number is the number of a
/// Number bet.
/// </summary>
public class RouletteBetButton : MonoBehaviour, IPointerClickHandler
{
	public string ButtonID;
	public RouletteBetType[] betTypes;
	public int number;
	public Vector3 finalPos;

	public void OnPointerClick(PointerEventData eventData)
	{
		Messenger<RouletteBetButton>.Invoke("onBetClicked", this);
	}

	/// <summary>
	/// What a chip on this bet brings back, in chips, when the ball stops on num: the chip and the win
	/// (a number 35 to 1, a column 2 to 1, red or black 1 to 1), or nothing when the bet loses. Zero is
	/// neither red nor black and in no column.
	/// </summary>
	public int GetPayout(int num)
	{
		switch (betTypes[0])
		{
		case RouletteBetType.Number:		return num == number ? 36 : 0;
		case RouletteBetType.Red:			return GlobalVariables.redNumbers.Contains(num) ? 2 : 0;
		case RouletteBetType.Black:			return GlobalVariables.blackNumbers.Contains(num) ? 2 : 0;
		case RouletteBetType.TwoToOne01:	return GlobalVariables.twoToOne01.Contains(num) ? 3 : 0;
		case RouletteBetType.TwoToOne02:	return GlobalVariables.twoToOne02.Contains(num) ? 3 : 0;
		case RouletteBetType.TwoToOne03:	return GlobalVariables.twoToOne03.Contains(num) ? 3 : 0;
		}
		return 0;
	}
}
