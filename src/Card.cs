using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card on a seat (or on the table). points is the face number (Ace 1 .. King 13), or -1 while the
/// card holds nothing; ShowPoints turns the face up, HidePoints turns it down again.
/// </summary>
public class Card : MonoBehaviour
{
	public Image imgCard;
	public Sprite sprBack;

	public CardInfoType cardInfoType;
	public CardType cardType = CardType.None;
	public CardPoints cardPoints = CardPoints.None;
	public int points = -1;
	public bool bShowing = false;

	public void AssignCard(string strCardInfo)
	{
		try
		{
			CardInfoType infoType = (CardInfoType)System.Enum.Parse(typeof(CardInfoType), strCardInfo.Trim(), true);
			string[] split = infoType.ToString().Split(new char[] { '_' });
			AssignCard(infoType, (CardPoints)System.Enum.Parse(typeof(CardPoints), split[1], true));
		}
		catch (System.Exception)
		{
			Debug.Log("Card: unknown card " + strCardInfo);
		}
	}

	public void AssignCard(CardInfoType cardInfoType, CardPoints cardPoints)
	{
		string[] split = cardInfoType.ToString().Split(new char[] { '_' });
		this.cardInfoType = cardInfoType;
		this.cardType = (CardType)System.Enum.Parse(typeof(CardType), split[0], true);
		this.cardPoints = cardPoints;
		this.points = (int)cardPoints;
		this.bShowing = false;

		if (gameObject != null)
		{
			gameObject.SetActive(true);
			transform.localScale = Vector3.one;
		}
		SetSprite(sprBack);
	}

	public void ShowPoints(bool bInstant)
	{
		if (points == -1)
			return;
		bShowing = true;
		if (CardsManager.instance != null)
		{
			SetSprite(CardsManager.instance.GetCardSprite(cardType, points));
		}
	}

	public void HidePoints()
	{
		bShowing = false;
		SetSprite(sprBack);
	}

	public void Hide(bool bInstant)
	{
		points = -1;
		cardType = CardType.None;
		cardPoints = CardPoints.None;
		bShowing = false;
		if (gameObject != null)
		{
			transform.localScale = Vector3.zero;
			gameObject.SetActive(false);
		}
	}

	/// <summary>Lifts the card for a moment (the best cards of a hand).</summary>
	public void MoveToTopForAWhile()
	{
		if (gameObject == null)
			return;
		transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		Invoke("MoveBack", 2f);
	}

	void MoveBack()
	{
		transform.localScale = Vector3.one;
	}

	void SetSprite(Sprite sprite)
	{
		if (imgCard != null && sprite != null)
		{
			imgCard.sprite = sprite;
		}
	}
}
