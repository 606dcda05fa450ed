using UnityEngine;

/// <summary>
/// The table's deck art and the placeholder cards that fly from the dealer to the seats.
/// </summary>
public class CardsManager : MonoBehaviour
{
	private static CardsManager s_Instance = null;

	public static CardsManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(CardsManager)) as CardsManager;
				if (s_Instance == null)
					Debug.Log("Could not locate an CardsManager object. \n You have to have exactly one CardsManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	// the faces of each suit, Ace first
	public Sprite[] cardsClub, cardsDiamond, cardsHeart, cardsSpade;
	public PlaceholderCard[] placeholderCards;
	public RectTransform bankerCardSpawnPoint;

	private int curPlaceholderIndex = 0;
	private int curBankerCardIndex = 0;

	/// <summary>
	/// "Club_Ace" gives Club and 14: an ace counts highest (14), the other faces their number (2 .. 13).
	/// </summary>
	public CardType GetCardTypeAndPoints(string strCardInfo, out int points)
	{
		points = -1;
		CardType cardType = CardType.None;
		string[] split = strCardInfo.Trim().Split(new char[] { '_' });
		if (split.Length < 2)
			return cardType;
		try
		{
			cardType = (CardType)System.Enum.Parse(typeof(CardType), split[0], true);
			CardPoints cardPoints = (CardPoints)System.Enum.Parse(typeof(CardPoints), split[1], true);
			points = cardPoints == CardPoints.Ace ? (int)Rank.Ace : (int)cardPoints;
		}
		catch (System.Exception)
		{
		}
		return cardType;
	}

	public Sprite GetCardSprite(CardType cardType, int points)
	{
		Sprite[] sprites = null;
		switch (cardType)
		{
		case CardType.Club: sprites = cardsClub; break;
		case CardType.Diamond: sprites = cardsDiamond; break;
		case CardType.Heart: sprites = cardsHeart; break;
		case CardType.Spade: sprites = cardsSpade; break;
		}
		if (sprites == null || sprites.Length == 0)
			return null;
		int index = points - 1;
		return index > -1 && index < sprites.Length ? sprites[index] : sprites[0];
	}

	/// <summary>
	/// Flies a placeholder card to card cardIndex of the seat at slotIndex (the local player's own box for
	/// the local player); on arrival the local player's card is shown.
	/// </summary>
	public void MovePlaceholderCard(int slotIndex, int cardIndex, PhotonPlayer player, string strCardInfo, bool bRemote)
	{
		AvaterCard avaterCard = null;
		if (!bRemote && Box_MyAvater.instance != null)
		{
			avaterCard = Box_MyAvater.instance.avaterCard;
		}
		else
		{
			Avater avater = GetAvater(slotIndex);
			if (avater != null)
				avaterCard = avater.avaterCard;
		}

		PlaceholderCard placeholderCard = NextPlaceholderCard();
		if (placeholderCard == null || avaterCard == null || avaterCard.spawnPoints == null || avaterCard.spawnPoints.Length == 0)
		{
			Debug.Log("MovePlaceholderCard: no seat for slot " + slotIndex);
			if (!bRemote && AvaterCardManager.instance != null)
				AvaterCardManager.instance.ShowCard(placeholderCard, strCardInfo, bRemote);
			return;
		}

		RectTransform target = avaterCard.spawnPoints[Mathf.Clamp(cardIndex, 0, avaterCard.spawnPoints.Length - 1)];
		placeholderCard.MoveTo(target, player, strCardInfo, bRemote);
	}

	/// <summary>Flies a placeholder card to the next community card of the table.</summary>
	public void MoveBankerPlaceholderCard(string strCardInfo)
	{
		PlaceholderCard placeholderCard = NextPlaceholderCard();
		if (placeholderCard == null)
		{
			if (CardsTexasManager.instance != null)
				CardsTexasManager.instance.CreateBankerCard(strCardInfo);
			return;
		}
		Vector3 pos = bankerCardSpawnPoint != null ? bankerCardSpawnPoint.anchoredPosition3D : Vector3.zero;
		pos.x += curBankerCardIndex * 120f;
		curBankerCardIndex++;
		placeholderCard.Banker = true;
		placeholderCard.MoveBankerCardTo(pos, strCardInfo);
	}

	public void ResetPlaceholderCards()
	{
		curPlaceholderIndex = 0;
		curBankerCardIndex = 0;
		if (placeholderCards == null)
			return;
		foreach (PlaceholderCard placeholderCard in placeholderCards)
		{
			if (placeholderCard != null)
				placeholderCard.MoveToOriginalPosition();
		}
	}

	// the seat of a slot: as AvaterManager holds it, or the seat object of the player in that slot
	Avater GetAvater(int slotIndex)
	{
		if (AvaterManager.instance != null && slotIndex > -1 && slotIndex < AvaterManager.instance.avaters.Length && AvaterManager.instance.avaters[slotIndex] != null)
			return AvaterManager.instance.avaters[slotIndex];
		foreach (Avater avater in FindObjectsOfType<Avater>())
		{
			if (avater.photonView != null && avater.photonView.owner != null &&
			    PhotonUtility.GetPlayerProperties<int>(avater.photonView.owner, PhotonEnums.Player.SlotIndex) == slotIndex)
				return avater;
		}
		return null;
	}

	PlaceholderCard NextPlaceholderCard()
	{
		if (placeholderCards == null || placeholderCards.Length == 0)
			return null;
		PlaceholderCard placeholderCard = placeholderCards[curPlaceholderIndex % placeholderCards.Length];
		curPlaceholderIndex++;
		return placeholderCard;
	}
}
