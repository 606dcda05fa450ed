/*
 * Shows the local player's own cards and decides what follows once they have been viewed. The
 * cards are read as a comma-separated player property. On tablets the cards are laid out with a
 * seven-second countdown; on other controllers the box is not shown and Hide runs after three
 * seconds. Hide uses the card count kept in allCards to open the draw or dealer decision box for
 * the player whose turn it is, then clears that list, so Show must run before Hide for it to act.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AldaRex;
using System.Linq;

public class Box_ViewCard : HUDBox 
{
	public Card[] cards;
	public ViewCardItem[] viewCardItems;
	public FontSelector txtTimer;

	static Box_ViewCard s_Instance = null;
	public static Box_ViewCard instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(Box_ViewCard)) as Box_ViewCard;
				if (Box_ViewCard.s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}
		
	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	protected override void Started()
	{
		base.Started ();
	}

	/// <summary>
	/// Clears the card list first, so the base hide happens without any of the decision logic in
	/// Hide.
	/// </summary>
	public void ResetCards()
	{
		allCards.Clear ();
		base.Hide ();
	}

	public override void Hide ()
	{
		if (GlobalVariables.controllerType == ControllerType.Tablet) {
			base.Hide ();
		}
		// With fewer than two cards, nothing was dealt or an earlier Hide already cleared the
		// list, so the decision step is skipped and the list is left as it is.
		if (allCards.Count < 2)
			return;

		if (GlobalVariables.gameType == GameType.TexasPoker)
			return;


		// For KoeMee, viewing the cards completes this player's turn and stops the turn timer; no
		// decision box is opened.
		if (GlobalVariables.gameType == GameType.KoeMee) {
			PhotonKoeMeeGameManager.instance.MarkMyTurnCompleted ();
			PhotonNetworkManager.instance.StopTimer ();
			return;
		}

		// minValue is the count below which the player may still act; the KoeMee entry is never
		// reached because that case returned above. For example, Blackjack with 3 cards gives 3 <
		// 4, so the decision check runs.
		int minValue = 3;
		switch (GlobalVariables.gameType)
		{
		case GameType.ShanKoeMee:
			minValue = 3;
			break;
		case GameType.KoeMee:
			minValue = 3;
			break;
		case GameType.BuuGyi:
			minValue = 3;
			break;
		case GameType.Blackjack:
			minValue = 4;
			break;
		default:
			minValue = 2;
			break;
		}

		if (allCards.Count < minValue) {
			string allMyCards = PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.Cards);
			string curPlayer = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurPlayer);

			switch (GlobalVariables.gameType) {
			case GameType.ShanKoeMee:
				int scores = AvaterCardManager.instance.CalculateShanKoeMeeScores (allMyCards);
				// A ShanKoeMee score of 8 or 9 triggers ShowAuto instead of a decision; otherwise
				// only the current player gets the dealer or normal decision box.
				if (scores == 8 || scores == 9) {
					AvaterManager.instance.ShowAuto ();
				} else if (curPlayer == PhotonNetwork.player.UserId) {
					if (PhotonCardgameManager.instance.IsDealer ()) {
						Box_CatchDraw.instance.ShowDealerDecisions ();
					} else
						Box_CatchDraw.instance.ShowDecisions ();
				}
				break;
			case GameType.Blackjack:
				int blackjackScores = AvaterCardManager.instance.CalculateBlackJackScores (allMyCards);
				Debug.Log ("Trying to hide view card - " + allCards.Count + " : " + minValue + " : " + blackjackScores);
				// With minValue 4 and the bounds here, only a hand of exactly 3 cards under 21, on
				// this player's turn, gets a decision.
				if (curPlayer == PhotonNetwork.player.UserId && blackjackScores < 21 && allCards.Count < 5 && allCards.Count > 2) {
					// Delayed by one second through Invoke, so it runs after this Hide has
					// finished.
					Invoke ("ShowDecision", 1);
				} else {
					Debug.Log ("Skipping decision box - " + curPlayer + " : " + PhotonNetwork.player.UserId);
				}
				break;
			default:
				break;
			}
		}

		allCards.Clear ();
	}

	void ShowDecision()
	{
		if (PhotonCardgameManager.instance.IsDealer ()) {
			Box_CatchDraw.instance.ShowDealerDecisions ();
		} else
			Box_CatchDraw.instance.ShowDecisions ();
	}

	public void Show(float delay)
	{
		// Schedules the parameterless Show through Unity's Invoke, which finds the method by name.
		Invoke ("Show", delay);
	}

	/// <summary>
	/// The hand parsed by the last Show; Hide reads its count and then clears it.
	/// </summary>
	private List<CardBrief> allCards = new List<CardBrief>();
	public override void Show()
	{
		Debug.Log ("Trying to show view card Box");
		string allMyCards = PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.Cards);
		string[] cardInfos = allMyCards.Split(new char[] { ',' });
		
		List<string> storedCards = new List<string>();
		allCards.Clear ();
		
		foreach (string card in cardInfos)
			if (card.Trim() != string.Empty)
			{
				storedCards.Add(card);
				allCards.Add(new CardBrief(card));
			}

		// A single card is reported as a sync error and nothing is shown; zero cards falls through
		// to the later steps.
		if (allCards.Count == 1) {
			ToastBox.instance.Show ("Cards synced error.");
			return;
		}

		// Four or more cards take the extra-card path and the box is not shown. Exactly four cards
		// under 21 schedule the decision after two seconds; otherwise the turn timer stops.
		if (allCards.Count > 3) {
			int scores = AvaterCardManager.instance.CalculateBlackJackScores ();
			if (scores < 21 && scores >= 0 && allCards.Count < 5) {
				Invoke ("ShowDecision", 2f);
			} else if (PhotonNetworkManager.instance != null) {
				PhotonNetworkManager.instance.StopTimer ();
			}
			return;
		}
			
		if (GlobalVariables.controllerType == ControllerType.Tablet) {
			base.Show ();
		} else {
			// Non-tablet controllers skip the card view and run the Hide logic after three
			// seconds.
			Invoke("Hide", 3);
			return;
		}

		foreach (Card card in cards)
			card.gameObject.SetActive(false);

		foreach (ViewCardItem item in viewCardItems) {
			item.Initialise(gameObject);
			item.gameObject.SetActive (false);
		}

		// storedCards and allCards keep the same order, so index matches both; card slots beyond
		// the hand size stay hidden.
		int index = 0;
		foreach (Card card in cards)
		{
			if (index < allCards.Count)
			{
				card.gameObject.SetActive(true);
				card.AssignCard(storedCards[index]);
				card.ShowPoints(true);
			}
			index++;
		}

		// Only one view item is shown, chosen by hand size: the second for two cards, the third
		// for three.
		if (allCards.Count == 2)
		{
			viewCardItems[1].gameObject.SetActive(true);
		}
		else if (allCards.Count == 3)
		{
			viewCardItems[2].gameObject.SetActive(true);
		}
		// Stopping earlier coroutines keeps a repeated Show from running two countdowns at once.
		StopAllCoroutines ();
		StartCoroutine (StartTimer ());
	}

	IEnumerator StartTimer()
	{
		// Counts from 7 down to 1, one step per second, then runs Hide.
		for (int i = 7; i > 0; i--) {
			txtTimer.SetText (i.ToString ());
			yield return new WaitForSeconds (1);
		}
		Hide ();
	}

	void OnCardViewed ()
	{
		// Stops the countdown so that Hide runs only once, one second later.
		StopAllCoroutines ();
		Invoke ("Hide", 1);
	}
}
