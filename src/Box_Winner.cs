/*
 * Announces the round winner with title, name, profile icon, the room's round money and the gift
 * points won. It then lays out the winner's cards in the dealer row and the local player's cards
 * in the player row. Hands are read from player properties as comma-separated entries of suit and
 * points joined by an underscore. These are parsed into enums and mapped to sprites from the suit
 * arrays copied from the card manager in Started. For TexasPoker the best-card property replaces
 * the dealt cards, and the box hides itself after 4.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using AldaRex;

public class Box_Winner : HUDBox 
{
	public Image[] dealerCards;
	public Image[] playerCards;
	public Sprite defaultSprite;
	public UI_Image imgIcon;
	public FontSelector txtWinner;
	public FontSelector txtWinnerName;	
	public FontSelector txtAmount;
	public FontSelector txtGiftPoints;
	public GameObject objDealer;
	public GameObject objPlayer;

	private PR_GameEvent gameEvent;
	/// <summary>
	/// Per-suit sprite arrays indexed by card points minus one; they stay null if no card manager
	/// existed at start.
	/// </summary>
	private Sprite[] collectionClubs;
	private Sprite[] collectionDiamonds;
	private Sprite[] collectionHearts;
	private Sprite[] collectionSpades;
	private PhotonPlayer winner;

	static Box_Winner s_Instance = null;
	public static Box_Winner instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(Box_Winner)) as Box_Winner;
				if (Box_Winner.s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	protected override void Started ()
	{
		base.Started ();

		if (CardsManager.instance != null) {
			collectionClubs = CardsManager.instance.cardsClub;
			collectionDiamonds = CardsManager.instance.cardsDiamond;
			collectionHearts = CardsManager.instance.cardsHeart;
			collectionSpades = CardsManager.instance.cardsSpade;
		}
	}

	public void Show (PhotonPlayer winner, int giftPointsWon)
	{
		Show ();
		this.winner = winner;

		if (winner.UserId == PhotonNetwork.player.UserId) {
			txtWinner.SetText ("You're the winner");
		} else {
			txtWinner.SetText ("WINNER IS");
		}

		txtWinnerName.SetText (winner.NickName);

		int roundMoney = PhotonUtility.GetRoomProperties<int> (PhotonEnums.Room.RoundMoney);
		txtAmount.SetText (MyUtility.GetBankerCurrency (roundMoney));
		txtGiftPoints.SetText ("x " + giftPointsWon.ToString ());

		// The default sprite covers the icon until the profile image loads.
		imgIcon.AssignDefault (defaultSprite);
		imgIcon.LoadImage (MyUtility.ProfileIconURL (winner), false);


		// All slots are hidden first, so a shorter hand does not leave cards from an earlier show;
		// each parsed card then re-enables one slot in order.
		foreach (Image img in dealerCards)
			img.gameObject.SetActive (false);
		
		foreach (Image img in playerCards)
			img.gameObject.SetActive (false);

		string playerCard = PhotonUtility.GetPlayerProperties<string>(winner, PhotonEnums.Player.Cards);
		if (GlobalVariables.gameType == GameType.TexasPoker) {
			playerCard = PhotonUtility.GetPlayerProperties<string> (winner, PhotonEnums.Player.BestCards);
		}

		int index = 0;
		foreach (string info in playerCard.Split(new char[] { ',' }))
		{
			if ( !string.IsNullOrEmpty( info.Trim() ) )
			{
				string[] infos  = info.Split( new char[]{ '_' } );
				// Parsing ignores case; an unknown suit or point name throws here, unlike in
				// GetCardSprite.
				CardType cardType = (CardType) System.Enum.Parse(typeof(CardType), infos[0], true );
				CardPoints points = (CardPoints) System.Enum.Parse(typeof(CardPoints), infos[1], true );
				// Passes the suit back as its name and the points as an int, so GetCardSprite can
				// pick the array and the index.
				Sprite sprite = GetCardSprite( cardType.ToString(), (int)points);

				dealerCards[index].gameObject.SetActive(true);
				dealerCards[index].sprite = sprite;
				index++;
			}
		}

		index = 0;
		playerCard = PhotonUtility.GetPlayerProperties<string> (PhotonNetwork.player, PhotonEnums.Player.Cards);
		if (GlobalVariables.gameType == GameType.TexasPoker) {
			playerCard = PhotonUtility.GetPlayerProperties<string> (PhotonNetwork.player, PhotonEnums.Player.BestCards);
		}
		foreach (string info in playerCard.Split(new char[] { ',' }))
		{
			if ( !string.IsNullOrEmpty( info.Trim() ) )
			{
				string[] infos  = info.Split( new char[]{ '_' } );
				CardType cardType = (CardType) System.Enum.Parse(typeof(CardType), infos[0], true );
				CardPoints points = (CardPoints) System.Enum.Parse(typeof(CardPoints), infos[1], true );
				Sprite sprite = GetCardSprite( cardType.ToString(), (int)points);

				playerCards[index].gameObject.SetActive(true);
				playerCards[index].sprite = sprite;
				index++;
			}
		}

		Invoke( "Hide", 4.5f );
	}

	/// <summary>
	/// Passes point 0, so card_no becomes -1 and the first sprite of the suit is returned.
	/// </summary>
	Sprite GetCardSprite( string cardInfoType )
	{
		return GetCardSprite (cardInfoType, 0);
	}

	Sprite GetCardSprite( string cardType, int cardPoint)
	{
		Sprite[] sprites = null;
		CardType type = CardType.Club;
		// An unparseable suit name is swallowed and falls back to Club.
		try 
		{
			type  = (CardType)System.Enum.Parse(typeof(CardType), cardType, true );
		} 
		catch (System.Exception) 
		{
		} 
		switch( type )
		{
			case CardType.Club:
				sprites = collectionClubs;
				break;
			case CardType.Diamond:
				sprites = collectionDiamonds;
				break;
			case CardType.Heart:
				sprites = collectionHearts;
				break;
			case CardType.Spade:
				sprites = collectionSpades;
				break;
		}
		// Points are one-based, so points 5 select index 4; any value outside 1 to 52 falls back
		// to index 0.
		int card_no = cardPoint-1;
		if ( card_no > -1 && card_no < 52 )
		{
			return sprites[card_no];
		}
		return sprites[0];
	}
}
