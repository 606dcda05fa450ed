using UnityEngine;

/// <summary>
/// The community cards in the middle of a Texas Poker (and Show) table.
/// </summary>
public class CardsTexasManager : MonoBehaviour
{
	private static CardsTexasManager s_Instance = null;

	public static CardsTexasManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(CardsTexasManager)) as CardsTexasManager;
				if (s_Instance == null)
					Debug.Log("Could not locate an CardsTexasManager object. \n You have to have exactly one CardsTexasManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public Card[] cards;

	private int curIndex = 0;

	/// <summary>Turns the next community card face up as the given card ("Heart_Ten").</summary>
	public void CreateBankerCard(string strCardInfo)
	{
		if (cards == null || curIndex >= cards.Length || string.IsNullOrEmpty(strCardInfo))
			return;
		cards[curIndex].AssignCard(strCardInfo);
		cards[curIndex].ShowPoints(false);
		curIndex++;
	}

	public void HideCardPoints()
	{
		curIndex = 0;
		if (cards == null)
			return;
		foreach (Card card in cards)
		{
			if (card != null)
				card.Hide(true);
		}
	}
}
