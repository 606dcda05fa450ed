/*
 * Holds one avatar's row of card slots: it reveals and hides them with timed animations mirrored
 * to other clients through Photon RPCs, and scores the hand for several game types. Show fills
 * slots in order through curIndex. ShowCardPoints and HideCardPoints animate locally and send the
 * same call to others, and the RPC methods re-enter them with bRemote true so nothing is sent
 * twice. The Calculate methods read the slots or the player's custom properties, compute a score,
 * and let the owning client publish scores, card lists and hand values as player properties. The
 * winner methods then read those properties for every active, unfolded player, so scoring has to
 * run on each owning client before a winner is chosen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Text;

/// <summary>
/// Deriving from Photon.MonoBehaviour gives the photonView used below to send this avatar's card
/// actions to the other clients.
/// </summary>
public class AvaterCard : Photon.MonoBehaviour {
    /// <summary>
    /// Copied from myAvater in Start, and again at the start of ShowAnimatedCards if still null;
    /// the Calculate methods publish their results to this player's custom properties.
    /// </summary>
    public PhotonPlayer myPlayer { get; set; }

    // Public class member variables
    public Avater myAvater;
	/// <summary>
	/// The avatar's card slots, filled in order by Show; most counting and scoring loops treat a
	/// slot whose points is -1 as empty.
	/// </summary>
	public Card[] cards;
    /// <summary>
    /// Built in Awake from each slot's RectTransform, one entry per slot in the same order.
    /// </summary>
    public RectTransform[] spawnPoints;
    /// <summary>
    /// Parallel to cards: Show records the placeholder that fed a slot at the same index, and Hide
    /// sends every recorded one back to its original position.
    /// </summary>
    public PlaceholderCard[] placeholderCards;
    /// <summary>
    /// Cached count of filled slots, rewritten by GetNumActiveCards() and by
    /// CalculateScoresforKoeMee, which counts active game objects instead of points.
    /// </summary>
    public int numActiveCard;
    /// <summary>
    /// Index of the next slot Show fills; Hide, HideAnimatedCards and ResetCardIndex set it back to
    /// 0.
    /// </summary>
    public int curIndex;
    /// <summary>
    /// Holds the last flush tier found by CalculateScoresTexasPoker(bool), the only place that
    /// writes it.
    /// </summary>
    private TexasPointType flushRank = TexasPointType.None;
    /// <summary>
    /// Tier of the second pair or triple found by CalculateScoresTexasPoker(bool), reset to None at
    /// each call and published as TempScores.
    /// </summary>
    private TexasPointType pointTypeTemp = TexasPointType.None;

    // ----------------------------------------------
    // MonoBehaviour functions
    // ----------------------------------------------
    void Awake()
    {
        // Runs before Start, so cards must already be set; placeholderCards is sized here with
        // every entry null until Show fills one.
        int idx = 0;
        spawnPoints = new RectTransform[cards.Length];
        placeholderCards = new PlaceholderCard[cards.Length];
        foreach(Card card in cards)
        {
            spawnPoints[idx] = card.GetComponent<RectTransform>();
            idx++;
        }
    }

    public void ResetCardIndex()
    {
        curIndex = 0;
    }   

    void Start()
    {
        // myAvater and its player must be ready by Start; the hand then begins hidden with no
        // animation.
        myPlayer = myAvater.myPlayer;
        Hide(true);
    }

    // ----------------------------------------------
    // Public functions - Needs to sync to other player.
    // ----------------------------------------------
    protected void Hide(bool bInstant = false)
    {
        // Resetting curIndex first means the next Show fills slot 0 again.
        curIndex = 0;
        foreach(Card card in cards)
        {
            card.Hide(bInstant);
        }
        foreach(PlaceholderCard placeHolder in placeholderCards)
        {
            // Entries stay null for slots filled without a placeholder, including every slot
            // filled through ShowRPC.
            if(placeHolder != null)
            {
                placeHolder.MoveToOriginalPosition();
            }
        }
    }
    
    /// <summary>
    /// Puts one card into the next free slot and, for a local call, tells the other clients to do
    /// the same through ShowRPC, which re-enters here with bRemote true so the call is not sent
    /// again.
    /// </summary>
    public void Show(PlaceholderCard placeholderCard, string strCardType, bool bRemote = false)
    {
        // The RPC goes out before the bounds and empty checks, so other clients receive the card
        // even when this client has no free slot; the string must match the ShowRPC method name.
        if(!bRemote && photonView != null)
        {
            photonView.RPC("ShowRPC", PhotonTargets.Others, strCardType);
        }

        // With every slot used, or an empty card string, the call stops here and curIndex is left
        // unchanged.
        if(curIndex >= cards.Length || string.IsNullOrEmpty(strCardType))
        {
            return;
        }

        // Only the remote path activates the slot and resets its scale to (1, 1, 1) here.
        if(bRemote)
        {
            cards[curIndex].gameObject.SetActive(true);
            cards[curIndex].transform.localScale = new Vector3(1, 1, 1);
        }

        // A null placeholder leaves any entry already in this slot as it was.
        if(placeholderCard != null)
        {
            placeholderCards[curIndex] = placeholderCard;
        }

        // For a card string A_B, the whole string must parse, ignoring case, as a CardInfoType and
        // B as a CardPoints; a string without an underscore makes strCardCodes[1] throw
        // IndexOutOfRangeException, and an unknown name makes Enum.Parse throw ArgumentException.
        string[] strCardCodes = strCardType.Split(new char[] { '_' });
        CardInfoType cardInfoType = (CardInfoType)Enum.Parse(typeof(CardInfoType), strCardType, true);
        CardPoints cardPoints = (CardPoints)Enum.Parse(typeof(CardPoints), strCardCodes[1], true);
        cards[curIndex].AssignCard(cardInfoType, cardPoints);

        // Advancing only after a successful parse keeps curIndex equal to the number of slots Show
        // has filled.
        curIndex++;
    }

	/// <summary>
	/// Parses a card string the same way Show does but writes the slot given by index directly,
	/// without moving curIndex, touching placeholders or sending an RPC; index must lie within
	/// cards.
	/// </summary>
	public void AssignCard(int index, string strCardType)
    {
        string[] strCardCodes = strCardType.Split(new char[] { '_' });
        CardInfoType cardInfoType = (CardInfoType)Enum.Parse(typeof(CardInfoType), strCardType, true);
        CardPoints cardPoints = (CardPoints)Enum.Parse(typeof(CardPoints), strCardCodes[1], true);
        cards[index].AssignCard(cardInfoType, cardPoints);
    }

    public void ShowCardPoints(int index = -1, bool bRemote = false, bool bForce = false)
    {
        // The default index of -1 and any index past the last slot make the call do nothing, on
        // both local and remote calls.
        if (index == -1 || index >= cards.Length)
            return;

        if (!bForce)
        {
            // Game types missing from the switch, such as Show_AllIns, keep the default of 3. For
            // example in Blackjack a remote call for index 3 without bForce is dropped, while
            // index 5 passes this check and reaches the reveal below.
            int minCardThreshold = 3;
            switch (GlobalVariables.gameType)
            {
                case GameType.Blackjack:
                    minCardThreshold = 5;
                    break;
                case GameType.BuuGyi:
                    minCardThreshold = 1;
                    break;
                case GameType.KoeMee:
                    minCardThreshold = 3;
                    break;
                case GameType.ShanKoeMee:
                    minCardThreshold = 3;
                    break;
                case GameType.Show:
                    minCardThreshold = 1;
                    break;
                case GameType.TexasPoker:
                    minCardThreshold = 2;
                    break;
            }
            // The threshold only filters remote calls; a local call always reaches the RPC and the
            // animation, and bForce skips the filter on the receiving side.
            if (index < minCardThreshold && bRemote)
                return;
        }

        // A local call sends the same index and bForce to the other clients, which run this method
        // with bRemote true, and then runs the staggered reveal on this client.
        if (!bRemote)
        {
            if (photonView != null)
            {
                photonView.RPC("ShowCardPointsRPC", PhotonTargets.Others, index, bForce);
            }
            StartCoroutine(ShowAnimatedCards(GlobalVariables.gameType, index));
        }
        else
        {
            // A remote call reveals just the one slot named by index, with no animation.
            cards[index].ShowPoints(false);
        }
    }

    /// <summary>
    /// Starts the hide animation on every call, local or remote, and only a local call forwards it
    /// through HideCardPointsRPC so the other clients run it once.
    /// </summary>
    public void HideCardPoints(bool bRemote = false)
    {
        StartCoroutine(HideAnimatedCards());
        if(!bRemote && photonView != null)
        {
            photonView.RPC("HideCardPointsRPC", PhotonTargets.Others);
        }
    }

    /// <summary>
    /// Builds a list of card types from this avatar's filled slots with a comma after each, so two
    /// filled slots give "X,Y," and splitting it on commas yields a final empty entry.
    /// </summary>
    public string GetPlayerCardTypes(PhotonPlayer player)
    {
        string cardTypes = string.Empty;
        foreach (Card card in cards)
        {
            if (card.points != -1)
            {
                cardTypes += card.cardType.ToString() + ",";
            }
        } // End of for each statement
        // In Texas poker the shared cards held by CardsTexasManager.instance are appended after
        // the avatar's own, so the list mixes both sets.
        if(GlobalVariables.gameType == GameType.TexasPoker)
        {
            foreach (Card card in CardsTexasManager.instance.cards)
            {
                if(card.points != -1)
                {
                    cardTypes += card.cardType.ToString() + ",";
                }
            }
        }
        return cardTypes;
    }

    /// <summary>
    /// Same walk as GetPlayerCardTypes but lists points, so entry i of the two lists describes the
    /// same card.
    /// </summary>
    public string GetPlayerCardPoints(PhotonPlayer player)
    {
        string cardScores = string.Empty;
        foreach (Card card in cards)
        {
            if (card.points != -1)
            {
                cardScores += card.points.ToString() + ",";
            }
        } // End of for each statement
        if (GlobalVariables.gameType == GameType.TexasPoker)
        {
            foreach (Card card in CardsTexasManager.instance.cards)
            {
                if (card.points != -1)
                {
                    cardScores += card.points.ToString() + ",";
                }
            }
        }
        return cardScores;
    }

    /// <summary>
    /// Reads the BestCards property of myPlayer and raises each slot whose CardInfoType name occurs
    /// in that string; String.Contains matches by substring, not by list entry.
    /// </summary>
    public void ShowBestCards()
    {
        string bestCards = PhotonUtility.GetPlayerProperties<string>(this.myPlayer, PhotonEnums.Player.BestCards);
        
        foreach(Card card in cards)
        {
            if (bestCards.Contains(card.cardInfoType.ToString()))
            {
                card.MoveToTopForAWhile();
            }
        }
    }
    // ----------------------------------------------
    // Private functions
    // ----------------------------------------------
    IEnumerator ShowAnimatedCards(GameType gameType, int index)
    {
        // myPlayer may still be null if this runs before Start has copied it, so it is filled from
        // the avatar here.
        if (this.myPlayer == null)
            this.myPlayer = this.myAvater.myPlayer;

        // With index -1 every active slot is revealed 0.5 seconds apart, then KoeMee waits a
        // further 3 seconds before scoring; BuGyi and KoeMee are scored here, other game types are
        // not.
        if( index == -1 )
        {
            foreach (Card card in this.cards)
            {
                if (card.gameObject.activeSelf)
                {
                    card.ShowPoints(false);
                    yield return new WaitForSeconds(0.5f);
                }
            } // End of for each statement

            
            if (gameType == GameType.KoeMee)
            {
                yield return new WaitForSeconds(3f);
            }
            if (gameType == GameType.BuuGyi)
                CalculateScoresforBuuGyee();
            else if (gameType == GameType.KoeMee)
                CalculateScoresforKoeMee();
        }
        else
        {
            // When myPlayer is still null nothing is revealed in this branch.
            if (this.myPlayer != null)
            {
                // On the client that owns this avatar every active slot is revealed in turn, and
                // Show or Texas hands are then scored from the local player's Cards property.
                if(this.myPlayer.UserId == PhotonNetwork.player.UserId)
                {
                    foreach (Card card in this.cards)
                    {
                        if (card.gameObject.activeSelf)
                        {
                            card.ShowPoints(false);
                            yield return new WaitForSeconds(0.5f);
                        }
                    } // End of for each statement
                    // The hand value out parameter is discarded here; the call runs for the
                    // properties it publishes.
                    if (gameType == GameType.Show || gameType == GameType.Show_AllIns)
                    {
                        HandValue dummyHandVal = HandValue.HighCard;
                        CalculateScoresforShow(false, out dummyHandVal);
                    }
                    if (gameType == GameType.TexasPoker || gameType == GameType.TexasPoker_AllIns)
                    {
                        HandValue dummyHandVal = HandValue.HighCard;
                        CalculateScoresTexasPoker(false, string.Empty, out dummyHandVal);
                    }
                }
                else
                {
                    // Other clients' view of this avatar: slot 0 is never revealed by this loop,
                    // and each later slot waits 0.5 seconds before it is shown unless it is
                    // inactive or already showing.
                    for (int idx = 0; idx < this.cards.Length; idx++)
                    {
                        // If the game is texas poker, do not animate cards one by one. 
                        // Show all the cards at once.
                        if (GlobalVariables.gameType != GameType.TexasPoker)
                        {
                            if (idx != 0)
                            {
                                Card card = this.cards[idx];
                                yield return new WaitForSeconds(0.5f);
                                if (card.gameObject.activeSelf && !card.bShowing)
                                {
                                    card.ShowPoints(false);
                                }
                            }
                        }
                    } // End of for loop
                }
            }
        }
    }

    /// <summary>
    /// Hides the points of each active slot 0.2 seconds apart, waits 0.5 seconds more and then
    /// calls Hide(true); curIndex is cleared both here at the start and again by Hide at the end.
    /// </summary>
    IEnumerator HideAnimatedCards()
    {
        curIndex = 0;
        foreach (Card card in this.cards)
        {
            if (card.gameObject.activeSelf)
            {
                card.HidePoints();
				yield return new WaitForSeconds(0.2f);
            }
        } // End of for each statement

        yield return new WaitForSeconds(0.5f);
        Hide(true);
    }

    /// <summary>
    /// Publishes this avatar's filled slots as two parallel comma lists, CardTypes and CardPoints,
    /// on myPlayer without computing a score.
    /// </summary>
    public void SyncCardTypes()
    {
        string cardTypes = string.Empty;
        string cardScores = string.Empty;
        foreach (Card card in this.cards)
        {
            if (card.points != -1)
            {
                cardTypes += card.cardType + ",";
                cardScores += card.points.ToString() + ",";

            }
        } // End of for each statement
        PhotonUtility.SetPlayerProperties(this.myPlayer, PhotonEnums.Player.CardTypes, cardTypes);
        PhotonUtility.SetPlayerProperties(this.myPlayer, PhotonEnums.Player.CardPoints, cardScores);
    }

    /// <summary>
    /// Rebuilds a player's hand from their Cards property. The array is sized to the number of
    /// comma-separated tokens, empty ones included, so "a_b,c_d," gives three entries and the last
    /// stays null; readers must skip nulls. The same A_B parsing rules as Show apply, and a missing
    /// underscore or unknown name throws.
    /// </summary>
    Card[] RetrievePlayerCards(PhotonPlayer player)
    {
        string cardTypes = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.Cards);
        string[] cardTypesStr = cardTypes.Split(new char[] { ',' });
        Card[] retCards = new Card[cardTypesStr.Length];
        int index = 0;
        foreach (string strCardType in cardTypesStr)
        {
            if (!string.IsNullOrEmpty(strCardType))
            {
                string[] strCardCodes = strCardType.Split(new char[] { '_' });
                CardInfoType cardInfoType = (CardInfoType)Enum.Parse(typeof(CardInfoType), strCardType, true);
                CardPoints cardPoints = (CardPoints)Enum.Parse(typeof(CardPoints), strCardCodes[1], true);
                retCards[index] = new Card();
                retCards[index].AssignCard(cardInfoType, cardPoints);
                index++;
            }
        } // End of for each statement

        return retCards;
    }

    /// <summary>
    /// Counts slots whose points is not -1 and stores the same count in numActiveCard.
    /// </summary>
    public int GetNumActiveCards()
    {
        int count = 0;
        numActiveCard = 0;
        foreach (Card card in this.cards)
        {
            if (card.points != -1)
            {
                count++;
                numActiveCard++;
            }
        } // End of for each statement
        return count;
    }

    /// <summary>
    /// Counts the cards in the player's Cards property rather than this avatar's slots; null
    /// entries from empty tokens are skipped.
    /// </summary>
    public int GetNumActiveCards(PhotonPlayer player)
    {
        int count = 0;
        Card[] retCards = RetrievePlayerCards(player);
        foreach (Card card in retCards)
        {
            if (card != null && card.points != -1)
            {
                count++;
            }
        } // End of for each statement
        return count;
    }

    /// <summary>
    /// Scans the player's Cards property and keeps the highest value reported by
    /// CardsManager.instance.GetCardTypeAndPoints, breaking ties by the larger CardType enum value.
    /// For values 5, 9 and 9 where the second 9 has the larger CardType, the result is 9 with that
    /// second type. An empty property returns 0 with CardType.Club.
    /// </summary>
    public int GetHighestRankForTheCard(PhotonPlayer player, out CardType cardType)
    {
        int point = 0;
        CardType finalCardType = CardType.Club;

        string cards = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.Cards);
        string[] cardTokens = cards.Split(new char[] { ',' });
        foreach (string card in cardTokens)
        {
            if (card.Trim() != string.Empty)
            {
                int cardValue = 1;
                CardType curCardType = CardsManager.instance.GetCardTypeAndPoints(card, out cardValue);
                if (cardValue > point)
                {
                    point = cardValue;
                    finalCardType = curCardType;
                }
                else if (cardValue == point)
                {
                    if (curCardType > finalCardType)
                    {
                        finalCardType = curCardType;
                    }
                }
            }
        }
        cardType = finalCardType;
        return point;
    }

    /// <summary>
    /// The card count comes from the player's Cards property, but the comparison uses this avatar's
    /// first three slots; when those three share a cardPoints value the first slot's points is
    /// returned, otherwise 0, and any count other than three also gives 0.
    /// </summary>
    public int GetThreeRowsRank(PhotonPlayer player)
    {
        int numActiveCards = this.GetNumActiveCards(player);
        if(numActiveCards == 3)
        {
            if(cards[0].cardPoints == cards[1].cardPoints &&
               cards[0].cardPoints == cards[2].cardPoints)
            {
                return cards[0].points;
            }
            else
            {
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Picks a multiplier: 5 when GetThreeRowsRank is positive, 3 for three cards of one CardType,
    /// 2 for two cards of one CardType, otherwise 1. For example three cards with equal cardPoints
    /// return 5 before the suit check runs, and two cards of different types return 1.
    /// </summary>
    public int GetShanKoeMeeWinningPoints(PhotonPlayer player)
    {
        int numActiveCards = this.GetNumActiveCards(player);
        if(GetThreeRowsRank(player) > 0)
        {
            return 5;
        }
        if(numActiveCards == 3)
        {
            // Only the first two or three slots are compared, so the filled cards are expected to
            // sit at the front of cards.
            if(cards[0].cardType == cards[1].cardType &&
               cards[0].cardType == cards[2].cardType)
            {
                return 3;
            }
            else
            {
                return 1;
            }
        }
        else if(numActiveCards == 2)
        {
            if(cards[0].cardType == cards[1].cardType)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Same count as GetNumActiveCards() without updating numActiveCard.
    /// </summary>
    public int GetActualNumCards()
    {
        int count = 0;
        foreach(Card card in cards)
        {
            if(card.points != -1)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Searches for three slots whose points sum to a multiple of 10, then scores the rest. Trace
    /// with points 3, 7, 10, 5, 4: the first triple tried, slots 0, 1 and 2, sums to 20, so those
    /// slots are set aside, the remaining 5 and 4 give 9, and the hand is Normal with score 9. The
    /// owning client publishes the result.
    /// </summary>
    public int CalculateScoresforBuuGyee()
    {
        int score = 0;
        int fullHandScores = 0;
        List<int> indices = new List<int>();
        string cardTypes = string.Empty;
        string cardScores = string.Empty;
        string bestCards = string.Empty;
        BuGyiHandValue handValue = BuGyiHandValue.HighCard;
        bool buGyiExists = false;
        // The published type and point lists skip empty slots, while the triple search and sums
        // below walk every slot.
        foreach (Card card in cards)
        {
            if (card.points != -1)
            {
                cardTypes += card.cardType + ",";
                cardScores += card.points.ToString() + ",";
            }
        }
        // Triples are tried in index order, i < j < k, and only the first match counts.
        for (int idx = 0; idx < cards.Length; idx++)
        {
            for (int idx1 = idx + 1; idx1 < cards.Length; idx1++)
            {
                for (int idx2 = idx1 + 1; idx2 < cards.Length; idx2++)
                {
                    score = cards[idx].points + cards[idx1].points + cards[idx2].points;
                    if (score % 10 == 0)
                    {
                        indices.Add(idx);
                        indices.Add(idx1);
                        indices.Add(idx2);
                        bestCards = cards[idx].cardInfoType + "," +
                                    cards[idx1].cardInfoType + "," +
                                    cards[idx2].cardInfoType;
                        buGyiExists = true;
                        // Pushing all three counters past the loop bounds makes the outer loops
                        // end too once the inner break fires, so later triples cannot replace the
                        // first one.
                        idx = 100;
                        idx1 = 100;
                        idx2 = 100;
                        break;
                    }
                }
            }
        }

        // remScore sums the slots outside the chosen triple, fullHandScores every slot.
        int remScore = 0;
        for (int idx = 0; idx < cards.Length; idx++)
        {
            if (!indices.Contains(idx))
            {
                remScore += cards[idx].points;
            }
            fullHandScores += cards[idx].points;
        }
        // A total under 10 wins over any triple: points 1, 2, 3, 1, 2 total 9 and give BuLay with
        // score 11. With a triple and a remainder that is a multiple of 10, such as 6 and 4, the
        // hand is BuGyi scored 10; with no triple at all the score is -1 and the hand value stays
        // HighCard.
        if(fullHandScores < 10)
        {
            handValue = BuGyiHandValue.BuLay;
            remScore = 11;
        } 
        else if(buGyiExists)
        {
            handValue = BuGyiHandValue.Normal;
            remScore = remScore % 10;
            if (remScore == 0)
            {
                handValue = BuGyiHandValue.BuGyi;
                remScore = 10;
            }
        }
        else
        {
            remScore = -1;
        }

        // Only the client that owns this avatar writes the properties, as a single batched update.
        if(this.myPlayer.UserId == PhotonNetwork.player.UserId)
        {
            PhotonUtility.SetPlayerPropertiesArray(this.myPlayer, 
                                                   new string[] {PhotonEnums.Player.CardTypes,
                                                                 PhotonEnums.Player.CardPoints,
                                                                 PhotonEnums.Player.Scores,
                                                                 PhotonEnums.Player.BuGyiHandValue,
                                                                 PhotonEnums.Player.BestCards },
                                                   new object[] { cardTypes,
                                                                  cardScores,
                                                                  remScore,
                                                                  handValue.ToString(),
                                                                  bestCards});
        }
        return remScore;
    }

    /// <summary>
    /// Sums the points of slots whose game object is active and keeps the last digit of sums below
    /// 50. For example 27 loses 20 to give 7, 35 loses 30 to give 5, and 45 loses 30 to give 15 and
    /// then 10 to give 5. Fewer than three active slots returns 0 before anything is shown or
    /// published.
    /// </summary>
    public int CalculateScoresforKoeMee()
    {
        int score = 0;
        this.numActiveCard = 0;
        string cardTypes = string.Empty;
        string cardScores = string.Empty;
        foreach (Card card in cards)
        {
            if (card.gameObject.activeSelf)
            {
                score += card.points;
                numActiveCard++;
                cardTypes += card.cardType + ",";
                cardScores += card.points.ToString() + ",";
            }
        } // End of for each statement
        
        if (this.numActiveCard < 3)
            return 0;

        if (score >= 30)
        {
            score = score - 30;
        }
        if (score >= 20)
        {
            score = score - 20;
        }
        else if (score >= 10)
        {
            score = score - 10;
        }

        // The score is displayed on every client that runs this, but only the owner publishes
        // Scores, CardTypes and CardPoints.
        this.myAvater.ShowScores(score);
        // Assign scores
        if (this.myPlayer.UserId == PhotonNetwork.player.UserId)
        {
            PhotonUtility.SetPlayerProperties(this.myPlayer, PhotonEnums.Player.Scores, score);
        }
        if (this.myPlayer.UserId == PhotonNetwork.player.UserId)
        {
            PhotonUtility.SetPlayerProperties(this.myPlayer, PhotonEnums.Player.CardTypes, cardTypes);
            PhotonUtility.SetPlayerProperties(this.myPlayer, PhotonEnums.Player.CardPoints, cardScores);
        }
        return score;
    }

	/// <summary>
	/// Scores a Show hand from the local player's Cards property, not from this avatar's slots, and
	/// publishes the result on myPlayer. Until the hand is final, because bFinal was passed or five
	/// cards are present, the first card is left out of the evaluated set, so with three dealt
	/// cards only the last two are judged. curHandVal receives the current hand value and the
	/// return is its score.
	/// </summary>
	public int CalculateScoresforShow(bool bFinal, out HandValue curHandVal)
	{
		string cardTypes = string.Empty;
		string cardScores = string.Empty;
        List<CardBrief> cardBriefs = new List<CardBrief>();
        List<CardBrief> cardBriefForHighestHand = new List<CardBrief>();

        string[] cardType = PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.Cards).Split(new char[] { ',' });
        foreach (string str in cardType)
        {
            if (str.Trim() != string.Empty)
            {
                cardBriefs.Add(new CardBrief(str));
            }
        }

        // Five or more cards force the final evaluation whatever the caller passed.
        if (cardBriefs.Count >= 5)
            bFinal = true;

        int idx = 0;
        foreach(CardBrief cardBrief in cardBriefs)
        {
            // Every card still goes into the published type and point lists; only the evaluated
            // set drops the first card.
            if(idx != 0 || bFinal)
            {
                cardBriefForHighestHand.Add(new CardBrief(cardBrief.cardInfoType));
            }
            cardTypes += cardBrief.cardType + ",";
            cardScores += cardBrief.points.ToString() + ",";
            idx++;
        }
        PokerHand hand = new PokerHand();
		int scores = 0;
        int highestAchievableScores = 0;
		List<Rank> straightIndex = new List<Rank>();
		List<Rank> flushIndex = new List<Rank>();
        Rank highestRank = Rank.Two;
		HandValue handValue = HandValue.HighCard;
        HandValue handValueAll = HandValue.HighCard;
        string strBestCards = string.Empty;
		// Exactly five evaluated cards take the full five-card path, which also yields straight
		// and flush ranks; EstimatedScores then equals the current score.
		if(cardBriefForHighestHand.Count == 5) 
		{
			handValue = hand.EvaluateHand(cardBriefForHighestHand, out straightIndex, out flushIndex, out scores);
            handValueAll = handValue;
            highestAchievableScores = scores;
			if(straightIndex.Count > 0) {
				// The first straight rank, when there is one, replaces Rank.Two as the published
				// HighestRanks value.
				highestRank = straightIndex[0];
			}
            // the whole hand decides equal hands (CalculateWinnersShowAndPoker)
            foreach (CardBrief brief in cardBriefForHighestHand)
            {
                strBestCards += brief.cardInfoType.ToString() + ",";
            }
		} 
		else 
		{
			// With fewer cards the hand is judged twice: once as the current hand using bFinal,
			// and once with the final flag set, whose score is published as EstimatedScores; the
			// second call's highestRank is the one kept.
			handValue = hand.EvaluateHand(cardBriefForHighestHand, out scores, out highestRank, bFinal);
            handValueAll = hand.EvaluateHand(cardBriefForHighestHand, out highestAchievableScores, out highestRank, true);
		}
		// A null myPlayer skips publishing; the out value and return are still set.
		if (this.myPlayer != null)
		{
			PhotonUtility.SetPlayerPropertiesArray (this.myPlayer, 
                                                    new string[] {PhotonEnums.Player.Scores,
                                                                  PhotonEnums.Player.EstimatedScores,
                                                                  PhotonEnums.Player.HandValue,
                                                                  PhotonEnums.Player.BestCards,
                                                                  PhotonEnums.Player.CardTypes,
                                                                  PhotonEnums.Player.CardPoints,
                                                                  PhotonEnums.Player.HighestRanks}, 
                                                    new object[] {scores,
                                                                  highestAchievableScores,
                                                                  handValue.ToString(),
                                                                  strBestCards,
                                                                  cardTypes,
                                                                  cardScores,
                                                                  (int)highestRank });
		}
        curHandVal = handValue;
        return scores;
	}

    /// <summary>
    /// Totals the filled slots with values above 10 counted as 10, and a points-1 card worth 11 in
    /// a two-card hand, 10 in a three-card hand and 1 otherwise. In a three-card hand over 21
    /// holding one, 9 is taken off once, turning it back into 1: points 1, 9 and 5 give 24 and then
    /// 15. Returns -1 when myPlayer is null.
    /// </summary>
    public int CalculateScoresforBlackjack()
    {
        // Double-check if you have player assigned to.
        if (this.myPlayer == null)
            return -1;

        int score = 0;
        int count = 0;
        string cardTypes = string.Empty;
        string cardScores = string.Empty;
        foreach (Card card in cards)
        {
            if (card.points != -1)
            {
                cardTypes += card.cardType + ",";
                cardScores += card.points.ToString() + ",";
                count++;
            }
        } // End of for each statement

        // bAceExists is only set on the three-card path, so the 9-point reduction applies only
        // there.
        bool bAceExists = false;
        foreach (Card card in cards)
        {
            int point = card.points;
            if (point > 10)
                point = 10;
            // count is the number of filled slots, so a two-card hand with points 1 and 7 scores
            // 11 + 7 = 18.
            if (count == 2)
            {
                if (point == 1)
                {
                    point = 11;
                }
            }
            else if (count == 3)
            {
                if (point == 1)
                {
                    point = 10;
                    bAceExists = true;
                }
            }
            if (point != -1)
                score += point;
        } // End of for each statement

        if(score > 21 && bAceExists)
        {
            score -= 9;
        }

        // These checks read slots 0 and 1 directly, so a two-card hand is expected in the first
        // two slots.
        if(count == 2)
        {
            if(cards[0].points == 1 && cards[1].points == 1)
            {
                // Two ace
                score = 99;
            } else if(cards[0].points == 1 && cards[1].points >= 10)
            {
                // Blackjack: an ace with a ten or a face card
                score = 98;
            }
            else if (cards[0].points >= 10 && cards[1].points == 1)
            {
                // Blackjack
                score = 98;
            }
        }
        // Five filled slots totalling 21 or less score 97.
        if(count == 5 && score <= 21)
        {
            score = 97;
        }
        // Any other total over 21 becomes -1, while 97, 98 and 99 stay because they lie above 90.
        if(score > 21 && score < 90)
        {
            score = -1;
        }

        // Only the owning client publishes the lists and the score.
        if (this.myPlayer.UserId == PhotonNetwork.player.UserId)
        {
            PhotonUtility.SetPlayerPropertiesArray(this.myPlayer, 
                                                   new string[] {PhotonEnums.Player.CardTypes,
                                                                 PhotonEnums.Player.CardPoints,
                                                                 PhotonEnums.Player.Scores}, 
                                                   new object[] {cardTypes,
                                                                 cardScores,
                                                                 score});
        }
        return score;
    }

    /// <summary>
    /// Adds the filled slots with values above 10 counted as 10; a total of 10 or more keeps only
    /// the digits after the first, so 17 becomes 7 and 20 becomes 0. It also publishes a multiple:
    /// 2 for two cards and 3 for three cards all matching the first card's CardType, 5 when three
    /// cards share the first card's cardPoints, otherwise 1. Returns -1 when myPlayer is null.
    /// </summary>
    public int CalculateScoresforShanKoeMee()
    {
        // Double-check if you have player assigned to.
        if (this.myPlayer == null)
            return -1;

        int[] cardTypeCounts = new int[4];
        int score = 0;
        int cardCount = 0;
        int sameTypeCount = 0;
        CardPoints cardPoints = CardPoints.None;
        CardType cType = CardType.None;
        int sameCardCount = 0;
        string cardTypes = string.Empty;
        string cardScores = string.Empty;
        foreach (Card card in cards)
        {
            if (card.points != -1)
            {
                cardCount++;
                cardTypes += card.cardType + ",";
                cardScores += card.points.ToString() + ",";
                // cardTypeCounts is indexed by the CardType value, so every filled card's type
                // must convert to 0 through 3 or this throws IndexOutOfRangeException.
                cardTypeCounts[(int)card.cardType]++;
                // sameCardCount and sameTypeCount compare each card with the first filled one
                // only, so types X, Y, X give sameTypeCount 2.
                if(cardPoints == CardPoints.None)
                {
                    cardPoints = card.cardPoints;
                    sameCardCount++;
                }
                else if(cardPoints == card.cardPoints)
                {
                    sameCardCount++;
                }
                if(cType == CardType.None)
                {
                    cType = card.cardType;
                    sameTypeCount++;
                }
                else if( cType == card.cardType )
                {
                    cType = card.cardType;
                    sameTypeCount++;
                }
            }
        } // End of for each statement

        int multiple = 1;
        if ( cardCount == 2 && sameTypeCount == 2)
        {
            multiple = 2;
        }
        else if( cardCount == 3 && sameTypeCount == 3)
        {
            multiple = 3;
        }
        else
        {
            multiple = 1;
        }
        // Three matching cardPoints override the suit multiple.
        if(sameCardCount == 3)
        {
            multiple = 5;
        }

        foreach (Card card in cards)
        {
            int point = card.points;
            if (point > 10)
                point = 10;
            if (point != -1)
                score += point;
        } // End of for each statement

        // Removing the first character drops the leading digit; for a two-digit total this equals
        // the total modulo 10.
        if(score > 9)
        {
            string strScore = score.ToString();
            strScore = strScore.Remove(0, 1);
            score = int.Parse(strScore);
        }

        if (this.myPlayer.UserId == PhotonNetwork.player.UserId)
        {
            PhotonUtility.SetPlayerPropertiesArray(this.myPlayer,
                                                   new string[] {PhotonEnums.Player.NumCards,
                                                                 PhotonEnums.Player.Multiple,
                                                                 PhotonEnums.Player.CardTypes,
                                                                 PhotonEnums.Player.CardPoints,
                                                                 PhotonEnums.Player.Scores}, 
                                                   new object[] {cardCount,
                                                                 multiple,
                                                                 cardTypes,
                                                                 cardScores,
                                                                 score});
        }
        // This happens after publishing, so 99 for five cards of the first card's type reaches
        // only the return value, not the Scores property.
        if(sameTypeCount == 5)
        {
            score = 99;
        }
        return score;
    }

    /// <summary>
    /// Collects every active, unfolded player who was dealt cards, builds a comparer from their
    /// EstimatedScores, HandValue and BestCards properties, and sorts them best first. The Show and
    /// Texas scoring methods must already have published those properties for each player.
    /// </summary>
    public List<PokerHandComparer> CalculateWinnersShowAndPoker()
    {
        List<PokerHandComparer> pokerHandComparers = new List<PokerHandComparer>();

        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
            bool bFolded = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Folded);
            string playerID = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.PlayerID);
            // a player who waits for the next round was dealt no hand
            bool bDealt = !string.IsNullOrEmpty(PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.Cards));

            if (bActive && !bFolded && bDealt)
            {
                int curScore = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.EstimatedScores);
                string handValueStr = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.HandValue);
                HandValue handValue = HandValue.HighCard;
                // A missing or unknown HandValue string makes Enum.Parse throw; the empty catch
                // leaves that player at HighCard instead of aborting the whole list.
                try
                {
                    handValue = (HandValue)Enum.Parse(typeof(HandValue), handValueStr, true);
                }
                catch (Exception)
                {
                }
                string bestCards = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.BestCards);
                string[] bestCardsArray = bestCards.Split(new char[] { ',' });
                List<CardBrief> bestCardInfos = new List<CardBrief>();
                foreach(string str in bestCardsArray)
                {
                    if(str.Trim() != string.Empty)
                    {
                        bestCardInfos.Add(new CardBrief(str));
                    }
                }
                // CreatePokerHand is used only for its rank orders, which the final comparer
                // combines with the published score and hand value.
                PokerHandComparer pokerComp = PokerHand.CreatePokerHand(player.UserId,
                                                                        playerID,
                                                                        bestCardInfos);
                PokerHandComparer comp = new PokerHandComparer(player.UserId,
                                                               playerID,
                                                               curScore,
                                                               handValue,
                                                               pokerComp.rankOrders,
                                                               pokerComp.twoPairsRankOrder);
                pokerHandComparers.Add(comp);
            }
        } // End of for each statement
        // After the descending sort the top two are compared again with IsWon and swapped when the
        // second beats the first; only those two positions are rechecked, and any exception there
        // leaves the sorted order as it is.
        pokerHandComparers.Sort(new AldaRex.SortByPokerHandComparerDescending());
        try
        {
            if (pokerHandComparers.Count > 1)
            {
                PokerHandComparer firstOne = pokerHandComparers[0];
                PokerHandComparer secondOne = pokerHandComparers[1];
                if (secondOne.IsWon(firstOne))
                {
                    pokerHandComparers[0] = secondOne;
                    pokerHandComparers[1] = firstOne;
                }
            }
        }
        catch(Exception)
        {   
            
        }
        return pokerHandComparers;
    }

    /// <summary>
    /// Same flow as CalculateWinnersShowAndPoker for BuGyi, reading Scores and BuGyiHandValue as
    /// published by CalculateScoresforBuuGyee, and building rank orders from the full Cards
    /// property rather than BestCards.
    /// </summary>
    public List<BuGyiHandComparer> CalculateWinnersBuGyi()
    {
        List<BuGyiHandComparer> buGyiComparers = new List<BuGyiHandComparer>();

        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
            bool bFolded = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Folded);
            string playerID = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.PlayerID);
            bool bDealt = !string.IsNullOrEmpty(PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.Cards));

            if (bActive && !bFolded && bDealt)
            {
                int curScore = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.Scores);
                string handValueStr = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.BuGyiHandValue);
                BuGyiHandValue handValue = BuGyiHandValue.HighCard;
                try
                {
                    // Same fallback to HighCard when the stored name is missing or does not parse.
                    handValue = (BuGyiHandValue)Enum.Parse(typeof(BuGyiHandValue), handValueStr, true);
                }
                catch (Exception)
                {
                }
                string bestCards = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.Cards);
                
                string[] bestCardsArray = bestCards.Split(new char[] { ',' });
                List<CardBrief> bestCardInfos = new List<CardBrief>();
                foreach (string str in bestCardsArray)
                {
                    if (str.Trim() != string.Empty)
                    {
                        bestCardInfos.Add(new CardBrief(str));
                    }
                }
                BuGyiHandComparer buGyiComp = BuGyiHand.CreateBuGyiHand(player.UserId, 
                                                                        playerID, 
                                                                        bestCardInfos);
                BuGyiHandComparer comp = new BuGyiHandComparer(player.UserId, 
                                                               playerID,
                                                               curScore,
                                                               handValue,
                                                               buGyiComp.rankOrders);
                buGyiComparers.Add(comp);
            }
        } // End of for each statement
        // Same descending sort and top-two recheck as for poker hands.
        buGyiComparers.Sort(new AldaRex.SortByBuGyiHandComparerDescending());
        try
        {
            if (buGyiComparers.Count > 1)
            {
                BuGyiHandComparer firstOne = buGyiComparers[0];
                BuGyiHandComparer secondOne = buGyiComparers[1];
                if (secondOne.IsWon(firstOne))
                {
                    buGyiComparers[0] = secondOne;
                    buGyiComparers[1] = firstOne;
                }
            }
        }
        catch (Exception)
        {

        }
        return buGyiComparers;
    }

    /// <summary>
    /// Ranks a Texas hand built from this avatar's filled slots plus the shared cards in
    /// CardsTexasManager.instance into one TexasPointType, checking in turn high card, pairs and
    /// triples, full house, two pairs, flush and straights, each later step overwriting the earlier
    /// value when it applies. The owning client publishes Scores, TempScores and the type and point
    /// lists, and the return is the tier as an int.
    /// </summary>
    public int CalculateScoresTexasPoker(bool bFinal)
    {
        // pointCounts has one entry per points value 0 to 13 and cardTypeCounts one per suit index
        // 0 to 3; a value outside those ranges throws inside the try, is logged, and skips the
        // rest of that card's counting.
        int[] pointCounts = new int[14];
        int[] cardTypeCounts = new int[4];
        string cardTypes = string.Empty;
        string cardScores = string.Empty;
        List<CardType> cardTypeList = new List<CardType>();
        List<Card> cardList = new List<Card>();
        foreach (Card card in cards)
        {
            if (card.points != -1)
            {
                try
                {
                    cardTypes += card.cardType + ",";
                    cardScores += card.points.ToString() + ",";
                    pointCounts[card.points]++;
                    cardTypeCounts[(int)card.cardType]++;
                    cardTypeList.Add(card.cardType);
                    cardList.Add(card);
                }
                catch (System.Exception exp)
                {
                    Debug.Log("Error while getting card points : " + exp.Message);
                }
            }
        }
        foreach (Card card in CardsTexasManager.instance.cards)
        {
            if (card.points != -1)
            {
                try
                {
                    cardTypes += card.cardType + ",";
                    cardScores += card.points.ToString() + ",";
                    pointCounts[card.points]++;
                    cardTypeCounts[(int)card.cardType]++;
                    cardTypeList.Add(card.cardType);
                    cardList.Add(card);
                }
                catch (System.Exception exp)
                {
                    Debug.Log("Error while getting card points : " + exp.Message);
                }
            }
        }

        TexasPointType scores = TexasPointType.None;
        TexasPointType secondScore = TexasPointType.None;
        pointTypeTemp = TexasPointType.None;

        // Every check below receives highestOneForStraight by ref and may overwrite it; its final
        // value picks the straight tier further down unless the flush branch resets it.
        Card[] cardsArray = cardList.ToArray();
        Card highestOneForStraight = null;
        bool straight = isStraight(cardsArray, ref highestOneForStraight);
        // isRoyalFlush calls Min, which throws on an empty array, so at least one filled card must
        // be present here.
        bool royalFlush = isRoyalFlush(cardsArray, ref highestOneForStraight);
        bool straightFlush = isStraightFlush(cardsArray, ref highestOneForStraight);

        // ptsList gathers the distinct points of both the avatar's and the shared slots, sorted
        // ascending; it picks the high-card tier and, by its size, whether a straight is
        // considered.
        List<int> ptsList = new List<int>();
        foreach (Card card in cards)
        {
            if(!ptsList.Contains(card.points))
            {
                ptsList.Add(card.points);
            }
        }
        foreach (Card card in CardsTexasManager.instance.cards)
        {
            if (!ptsList.Contains(card.points))
            {
                ptsList.Add(card.points);
            }
        }
        ptsList.Sort();
        // Points 1 outranks 13 for the high card; checks run from 1 and then 13 downward so the
        // highest present value wins.
        if (ptsList.Contains(1))
        {
            scores = TexasPointType.HighCardAce;
        }
        else if (ptsList.Contains(13))
        {
            scores = TexasPointType.HighCardKing;
        }
        else if (ptsList.Contains(12))
        {
            scores = TexasPointType.HighCardQueen;
        }
        else if (ptsList.Contains(11))
        {
            scores = TexasPointType.HighCardJack;
        }
        else if (ptsList.Contains(10))
        {
            scores = TexasPointType.HighCard10;
        }
        else if (ptsList.Contains(9))
        {
            scores = TexasPointType.HighCard09;
        }
        else if (ptsList.Contains(8))
        {
            scores = TexasPointType.HighCard08;
        }
        else if (ptsList.Contains(7))
        {
            scores = TexasPointType.HighCard07;
        }
        else if (ptsList.Contains(6))
        {
            scores = TexasPointType.HighCard06;
        }
        else if (ptsList.Contains(5))
        {
            scores = TexasPointType.HighCard05;
        }
        else if (ptsList.Contains(4))
        {
            scores = TexasPointType.HighCard04;
        }
        else if (ptsList.Contains(3))
        {
            scores = TexasPointType.HighCard03;
        }
        else if (ptsList.Contains(2))
        {
            scores = TexasPointType.HighCard02;
        }
        else
        {
            scores = TexasPointType.HighCard02;
        }

        bool onePairUsed = false;
        int firstGroupPoints = -1;
        int secondGroupPoints = -1;

        // Scanning points upward from 0, the first pair or triple found becomes the first group
        // and sets scores, and a later one becomes the second group and sets secondScore; a four
        // of a kind wins over both.
        for (int idx = 0; idx < pointCounts.Length; idx++)
        {
            if (pointCounts[idx] == 4)
            {
                scores = TexasPointType.FourKinds;
                firstGroupPoints = idx;
            }
            else if (pointCounts[idx] == 3 && scores != TexasPointType.FourKinds)
            {
                // A later triple after a first group is recorded as the second group, and
                // pointTypeTemp takes the one-pair tier for its points value.
                if (onePairUsed)
                {
                    secondGroupPoints = idx;
                    secondScore = TexasPointType.ThreeKinds;
                    switch (secondGroupPoints)
                    {
                        case 1:
                            pointTypeTemp = TexasPointType.OnePairAce;
                            break;
                        case 13:
                            pointTypeTemp = TexasPointType.OnePairKing;
                            break;
                        case 12:
                            pointTypeTemp = TexasPointType.OnePairQueen;
                            break;
                        case 11:
                            pointTypeTemp = TexasPointType.OnePairJack;
                            break;
                        case 10:
                            pointTypeTemp = TexasPointType.OnePair10;
                            break;
                        case 9:
                            pointTypeTemp = TexasPointType.OnePair09;
                            break;
                        case 8:
                            pointTypeTemp = TexasPointType.OnePair08;
                            break;
                        case 7:
                            pointTypeTemp = TexasPointType.OnePair07;
                            break;
                        case 6:
                            pointTypeTemp = TexasPointType.OnePair06;
                            break;
                        case 5:
                            pointTypeTemp = TexasPointType.OnePair05;
                            break;
                        case 4:
                            pointTypeTemp = TexasPointType.OnePair04;
                            break;
                        case 3:
                            pointTypeTemp = TexasPointType.OnePair03;
                            break;
                        case 2:
                            pointTypeTemp = TexasPointType.OnePair02;
                            break;
                    }
                }
                else
                {
                    firstGroupPoints = idx;
                    scores = TexasPointType.ThreeKinds;
                    onePairUsed = true;
                }
            }
            else if (pointCounts[idx] == 2 && scores != TexasPointType.FourKinds && secondScore != TexasPointType.ThreeKinds)
            {
                // A later pair after a first group overwrites any earlier second group, so with
                // three pairs the highest-indexed one stays second: pairs at 3, 7 and 13 leave
                // first 3 and second 13.
                if (onePairUsed)
                {
                    secondGroupPoints = idx;
                    secondScore = TexasPointType.OnePair;
                    switch (secondGroupPoints)
                    {
                        case 1:
                            pointTypeTemp = TexasPointType.OnePairAce;
                            break;
                        case 13:
                            pointTypeTemp = TexasPointType.OnePairKing;
                            break;
                        case 12:
                            pointTypeTemp = TexasPointType.OnePairQueen;
                            break;
                        case 11:
                            pointTypeTemp = TexasPointType.OnePairJack;
                            break;
                        case 10:
                            pointTypeTemp = TexasPointType.OnePair10;
                            break;
                        case 9:
                            pointTypeTemp = TexasPointType.OnePair09;
                            break;
                        case 8:
                            pointTypeTemp = TexasPointType.OnePair08;
                            break;
                        case 7:
                            pointTypeTemp = TexasPointType.OnePair07;
                            break;
                        case 6:
                            pointTypeTemp = TexasPointType.OnePair06;
                            break;
                        case 5:
                            pointTypeTemp = TexasPointType.OnePair05;
                            break;
                        case 4:
                            pointTypeTemp = TexasPointType.OnePair04;
                            break;
                        case 3:
                            pointTypeTemp = TexasPointType.OnePair03;
                            break;
                        case 2:
                            pointTypeTemp = TexasPointType.OnePair02;
                            break;
                    }
                }
                else
                {
                    firstGroupPoints = idx;
                    scores = TexasPointType.OnePair;
                    onePairUsed = true;
                }
            }
        }
        // Points 7, 7, 7, 13, 13 give a triple of 7 as first group and a pair of 13 as second, so
        // triplePoints is 7 and the tier is FullHouse07; a pair of 5 first and a triple of 13
        // second give triplePoints 13 and FullHouseKing.
        if ((scores == TexasPointType.ThreeKinds && secondScore != TexasPointType.None) ||
            (scores == TexasPointType.OnePair && secondScore == TexasPointType.ThreeKinds))
        {
            // the triple names the full house; of two triples the higher (an ace, else the later one)
            int triplePoints;
            if (scores == TexasPointType.ThreeKinds && (secondScore == TexasPointType.OnePair || firstGroupPoints == 1))
            {
                triplePoints = firstGroupPoints;
            }
            else
            {
                triplePoints = secondGroupPoints;
            }
            switch (triplePoints)
            {
                case 1:
                    scores = TexasPointType.FullHouseAce;
                    break;
                case 13:
                    scores = TexasPointType.FullHouseKing;
                    break;
                case 12:
                    scores = TexasPointType.FullHouseQueen;
                    break;
                case 11:
                    scores = TexasPointType.FullHouseJack;
                    break;
                case 10:
                    scores = TexasPointType.FullHouse10;
                    break;
                case 9:
                    scores = TexasPointType.FullHouse09;
                    break;
                case 8:
                    scores = TexasPointType.FullHouse08;
                    break;
                case 7:
                    scores = TexasPointType.FullHouse07;
                    break;
                case 6:
                    scores = TexasPointType.FullHouse06;
                    break;
                case 5:
                    scores = TexasPointType.FullHouse05;
                    break;
                case 4:
                    scores = TexasPointType.FullHouse04;
                    break;
                case 3:
                    scores = TexasPointType.FullHouse03;
                    break;
                case 2:
                    scores = TexasPointType.FullHouse02;
                    break;
                default:
                    scores = TexasPointType.FullHouse02;
                    break;
            }
        }
        else if (scores == TexasPointType.OnePair && secondScore == TexasPointType.OnePair)
        {
            // The two-pair tier is named by the higher pair, points 1 counting above 13; pairs of
            // 4 and 9 give TwoPairs09.
            if (secondGroupPoints == 1 || firstGroupPoints == 1)
            {
                scores = TexasPointType.TwoPairsAce;
            }
            else if (secondGroupPoints == 13 || firstGroupPoints == 13)
            {
                scores = TexasPointType.TwoPairsKing;
            }
            else if (secondGroupPoints == 12 || firstGroupPoints == 12)
            {
                scores = TexasPointType.TwoPairsQueen;
            }
            else if (secondGroupPoints == 11 || firstGroupPoints == 11)
            {
                scores = TexasPointType.TwoPairsJack;
            }
            else if (secondGroupPoints == 10 || firstGroupPoints == 10)
            {
                scores = TexasPointType.TwoPairs10;
            }
            else if (secondGroupPoints == 9 || firstGroupPoints == 9)
            {
                scores = TexasPointType.TwoPairs09;
            }
            else if (secondGroupPoints == 8 || firstGroupPoints == 8)
            {
                scores = TexasPointType.TwoPairs08;
            }
            else if (secondGroupPoints == 7 || firstGroupPoints == 7)
            {
                scores = TexasPointType.TwoPairs07;
            }
            else if (secondGroupPoints == 6 || firstGroupPoints == 6)
            {
                scores = TexasPointType.TwoPairs06;
            }
            else if (secondGroupPoints == 5 || firstGroupPoints == 5)
            {
                scores = TexasPointType.TwoPairs05;
            }
            else if (secondGroupPoints == 4 || firstGroupPoints == 4)
            {
                scores = TexasPointType.TwoPairs04;
            }
            else if (secondGroupPoints == 3 || firstGroupPoints == 3)
            {
                scores = TexasPointType.TwoPairs03;
            }
            else if (secondGroupPoints == 2 || firstGroupPoints == 2)
            {
                scores = TexasPointType.TwoPairs02;
            }
            else
            {
                scores = TexasPointType.TwoPairs02;
            }
        }
            
        // Update Scores Texas
        if(scores == TexasPointType.FourKinds && secondScore == TexasPointType.None)
        {
            // A plain four of a kind with no second group is refined to the tier for its points
            // value from firstGroupPoints; triples and single pairs get the same treatment below.
            switch(firstGroupPoints)
            {
                case 2:
                    scores = TexasPointType.FourKind02;
                    break;
                case 3:
                    scores = TexasPointType.FourKind03;
                    break;
                case 4:
                    scores = TexasPointType.FourKind04;
                    break;
                case 5:
                    scores = TexasPointType.FourKind05;
                    break;
                case 6:
                    scores = TexasPointType.FourKind06;
                    break;
                case 7:
                    scores = TexasPointType.FourKind07;
                    break;
                case 8:
                    scores = TexasPointType.FourKind08;
                    break;
                case 9:
                    scores = TexasPointType.FourKind09;
                    break;
                case 10:
                    scores = TexasPointType.FourKind10;
                    break;
                case 11:
                    scores = TexasPointType.FourKindJack;
                    break;
                case 12:
                    scores = TexasPointType.FourKindQueen;
                    break;
                case 13:
                    scores = TexasPointType.FourKindKing;
                    break;
                case 1:
                    scores = TexasPointType.FourKindAce;
                    break;
            }
        } else if(scores == TexasPointType.ThreeKinds && secondScore == TexasPointType.None)
        {
            switch (firstGroupPoints)
            {
                case 2:
                    scores = TexasPointType.ThreeKind02;
                    break;
                case 3:
                    scores = TexasPointType.ThreeKind03;
                    break;
                case 4:
                    scores = TexasPointType.ThreeKind04;
                    break;
                case 5:
                    scores = TexasPointType.ThreeKind05;
                    break;
                case 6:
                    scores = TexasPointType.ThreeKind06;
                    break;
                case 7:
                    scores = TexasPointType.ThreeKind07;
                    break;
                case 8:
                    scores = TexasPointType.ThreeKind08;
                    break;
                case 9:
                    scores = TexasPointType.ThreeKind09;
                    break;
                case 10:
                    scores = TexasPointType.ThreeKind10;
                    break;
                case 11:
                    scores = TexasPointType.ThreeKind11;
                    break;
                case 12:
                    scores = TexasPointType.ThreeKind12;
                    break;
                case 13:
                    scores = TexasPointType.ThreeKind13;
                    break;
                case 1:
                    scores = TexasPointType.ThreeKindAce;
                    break;
            }
        } else if(scores == TexasPointType.OnePair && secondScore == TexasPointType.None)
        {
            switch (firstGroupPoints)
            {
                case 2:
                    scores = TexasPointType.OnePair02;
                    break;
                case 3:
                    scores = TexasPointType.OnePair03;
                    break;
                case 4:
                    scores = TexasPointType.OnePair04;
                    break;
                case 5:
                    scores = TexasPointType.OnePair05;
                    break;
                case 6:
                    scores = TexasPointType.OnePair06;
                    break;
                case 7:
                    scores = TexasPointType.OnePair07;
                    break;
                case 8:
                    scores = TexasPointType.OnePair08;
                    break;
                case 9:
                    scores = TexasPointType.OnePair09;
                    break;
                case 10:
                    scores = TexasPointType.OnePair10;
                    break;
                case 11:
                    scores = TexasPointType.OnePairJack;
                    break;
                case 12:
                    scores = TexasPointType.OnePairQueen;
                    break;
                case 13:
                    scores = TexasPointType.OnePairKing;
                    break;
                case 1:
                    scores = TexasPointType.OnePairAce;
                    break;
            }
        }

        // Any suit with five or more cards replaces the pair-based tier with that suit's flush;
        // suit indices 0 to 3 map to club, diamond, heart and spade here, and flushRank keeps the
        // result.
        for (int idx = 0; idx < cardTypeCounts.Length; idx++)
        {
            if (cardTypeCounts[idx] >= 5)
            {
                switch(idx)
                {
                    case 0:
                        scores = TexasPointType.FlushClub;
                        break;
                    case 1:
                        scores = TexasPointType.FlushDiamond;
                        break;
                    case 2:
                        scores = TexasPointType.FlushHeart;
                        break;
                    case 3:
                        scores = TexasPointType.FlushSpade;
                        break;
                }
                flushRank = scores;
            }
        }

        // Upgrade scores based on straight or straight royal or royal flush
        if(ptsList.Count >= 5)
        {
            // Straights are only considered with at least five distinct point values.
            bool bContainsFlush = false;
            if(scores == TexasPointType.FlushClub ||
               scores == TexasPointType.FlushDiamond ||
               scores == TexasPointType.FlushHeart ||
               scores == TexasPointType.FlushSpade)
            {
                bContainsFlush = true;
                // a straight flush is a run of the flush's own suit; a straight of mixed suits stays below the flush
                highestOneForStraight = null;
                // The filter keeps only cards of a suit with five or more, and
                // highestOneForStraight is cleared first so a run found earlier among all cards
                // cannot carry over.
                straight = isStraight(cardsArray.Where(card => cardTypeCounts[(int)card.cardType] >= 5).ToArray(), ref highestOneForStraight);
            }

            // This ordering is very important.
            if(straight && 
               ptsList.Contains(1) && 
               ptsList.Contains(10) &&
               ptsList.Contains(11) && 
               ptsList.Contains(12) &&
               ptsList.Contains(13))
            {
                // highest straight
                if (bContainsFlush)
                {
                    // Points 1, 10, 11, 12 and 13 all present with straight true give the top
                    // tier; the switch below can still overwrite it when highestOneForStraight is
                    // set.
                    scores = TexasPointType.RoyalFlush;
                }
                else
                {
                    scores = TexasPointType.StraightRoyal;
                }
            }
            if(highestOneForStraight != null)
            {
                // The top card of the run sets the tier: a run topped by 9 gives Straight09, or
                // StraightFlush09 when a flush was found, and a run topped by points 1 maps to the
                // royal tiers.
                switch(highestOneForStraight.points)
                {
                    case 1:
                        scores = bContainsFlush ? TexasPointType.RoyalFlush : TexasPointType.StraightRoyal;
                        break;
                    case 13:
                        scores = bContainsFlush ? TexasPointType.StraightFlush13 : TexasPointType.Straight13;
                        break;
                    case 12:
                        scores = bContainsFlush ? TexasPointType.StraightFlush12 : TexasPointType.Straight12;
                        break;
                    case 11:
                        scores = bContainsFlush ? TexasPointType.StraightFlush11 : TexasPointType.Straight11;
                        break;
                    case 10:
                        scores = bContainsFlush ? TexasPointType.StraightFlush10 : TexasPointType.Straight10;
                        break;
                    case 9:
                        scores = bContainsFlush ? TexasPointType.StraightFlush09 : TexasPointType.Straight09;
                        break;
                    case 8:
                        scores = bContainsFlush ? TexasPointType.StraightFlush08 : TexasPointType.Straight08;
                        break;
                    case 7:
                        scores = bContainsFlush ? TexasPointType.StraightFlush07 : TexasPointType.Straight07;
                        break;
                    case 6:
                        scores = bContainsFlush ? TexasPointType.StraightFlush06 : TexasPointType.Straight06;
                        break;
                    case 5:
                        scores = bContainsFlush ? TexasPointType.StraightFlush05 : TexasPointType.Straight05;
                        break;
                    case 4:
                        scores = bContainsFlush ? TexasPointType.StraightFlush04 : TexasPointType.Straight04;
                        break;
                    case 3:
                        scores = bContainsFlush ? TexasPointType.StraightFlush03 : TexasPointType.Straight03;
                        break;
                    case 2:
                        scores = bContainsFlush ? TexasPointType.StraightFlush02 : TexasPointType.Straight02;
                        break;
                }
            }
        }

        // Only the owner publishes, and only when myPlayer is set.
        if (this.myPlayer != null && this.myPlayer.UserId == PhotonNetwork.player.UserId)
        {
            PhotonUtility.SetPlayerProperties(this.myPlayer, PhotonEnums.Player.Scores, (int)scores);
            PhotonUtility.SetPlayerProperties(this.myPlayer, PhotonEnums.Player.TempScores, (int)pointTypeTemp);
            PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.CardTypes, cardTypes);
            PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.CardPoints, cardScores);
        }
        return (int)scores;
    }

    /// <summary>
    /// Scores a Texas hand from the local player's Cards property plus the shared cards, taken from
    /// cardInfos when given or else from the room's BankerCards property, and publishes current,
    /// estimated and overall hand values on myPlayer. As in CalculateScoresforShow the first card
    /// is left out until the hand is final, which seven or more cards force.
    /// </summary>
    public int CalculateScoresTexasPoker(bool bFinal, string cardInfos, out HandValue curHandVal)
    {
        string cardTypes = string.Empty;
        string cardScores = string.Empty;
        List<CardBrief> cardBriefs = new List<CardBrief>();
        List<CardBrief> cardBriefForHighestHand = new List<CardBrief>();

        string[] cardTypesArray = PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.Cards).Split(new char[] { ',' });
        // The initial five-element array is always replaced by one of the splits below.
        string[] cardBanksArray = new string[5];
        if(string.IsNullOrEmpty(cardInfos) )
        {
            cardBanksArray = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.BankerCards).Split(new char[] { ',' });
        }
        else
        {
            cardBanksArray = cardInfos.Split(new char[] { ',' });
        }
        foreach (string str in cardTypesArray)
        {
            if (str.Trim() != string.Empty)
            {
                cardBriefs.Add(new CardBrief(str));
            }
        }
        foreach (string str in cardBanksArray)
        {
            if (str.Trim() != string.Empty)
            {
                cardBriefs.Add(new CardBrief(str));
            }
        }
        if (cardBriefs.Count >= 7)
            bFinal = true;
        int idx = 0;
        foreach (CardBrief cardBrief in cardBriefs)
        {
            if (idx != 0 || bFinal)
            {
                cardBriefForHighestHand.Add(new CardBrief(cardBrief.cardInfoType));
            }
            cardTypes += cardBrief.cardType + ",";
            cardScores += cardBrief.points.ToString() + ",";
            idx++;
        }
        PokerHand hand = new PokerHand();
        int scores = 0;
        int highestAchievableScores = 0;
        List<Rank> straightIndex = new List<Rank>();
        List<Rank> flushIndex = new List<Rank>();
        Rank highestRank = Rank.Two;
        HandValue handValue = HandValue.HighCard;
        HandValue handValueAll = HandValue.HighCard;
        List<CardBrief> bestCards = new List<CardBrief>();
        string strBestCards = string.Empty;
        // Five evaluated cards arise, for example, from two own and four shared cards before the
        // hand is final, the first card being dropped; seven arise only once final. Other counts
        // fall to the two-call path below.
        if (cardBriefForHighestHand.Count == 5 ||
            cardBriefForHighestHand.Count == 7)
        {
            if(cardBriefForHighestHand.Count == 5)
            {
                handValue = hand.EvaluateHand(cardBriefForHighestHand, out straightIndex, out flushIndex, out scores);
            }
            else
            {
                // With seven cards the best five are picked from the whole set and their names are
                // published as BestCards, which CalculateWinnersShowAndPoker reads; the five-card
                // path leaves BestCards empty.
                handValue = hand.EvaluatePokerHands(cardBriefs, out bestCards, out straightIndex, out flushIndex, out scores);
                foreach(CardBrief brief in bestCards)
                {
                    strBestCards += brief.cardInfoType.ToString() + ",";
                }
            }
            // handValueAll and EstimatedScores always come from every card, the first included,
            // evaluated as final.
            handValueAll = hand.EvaluateHand(cardBriefs, out highestAchievableScores, out highestRank, true);
            // A straight rank, when found, replaces the highestRank from the evaluation just
            // above.
            if (straightIndex.Count > 0)
            {
                highestRank = straightIndex[0];
            }
        }
        else
        {
            // Here the current value uses only the evaluated set and bFinal, while the estimate
            // uses every card.
            handValue = hand.EvaluateHand(cardBriefForHighestHand, out scores, out highestRank, bFinal);
            handValueAll = hand.EvaluateHand(cardBriefs, out highestAchievableScores, out highestRank, true);
        }
        if (this.myPlayer != null)
        {
            PhotonUtility.SetPlayerPropertiesArray(this.myPlayer,
                                                   new string[] {PhotonEnums.Player.Scores,
                                                                  PhotonEnums.Player.EstimatedScores,
                                                                  PhotonEnums.Player.HandValue,
                                                                  PhotonEnums.Player.HandValueAll,
                                                                  PhotonEnums.Player.BestCards,
                                                                  PhotonEnums.Player.CardTypes,
                                                                  PhotonEnums.Player.CardPoints,
                                                                  PhotonEnums.Player.HighestRanks},
                                                   new object[] {scores,
                                                                  highestAchievableScores,
                                                                  handValue.ToString(),
                                                                  handValueAll.ToString(),
                                                                  strBestCards,
                                                                  cardTypes,
                                                                  cardScores,
                                                                  (int)highestRank });
        }
        curHandVal = handValue;
        return scores;
    }

    /// <summary>
    /// Picks a winner among active, unfolded players by the highest Scores property. When the local
    /// player is among several tied players, the HighCardPoints01 properties of the first two tied
    /// players in playerList order decide, the first being kept on an equal value; otherwise the
    /// first tied player is returned.
    /// </summary>
    public PhotonPlayer CalculateWinner()
    {
        int index = 0;
        // listOfScores has a slot per player but only the first index entries are filled, so the
        // maximum is taken over Take(index).
        int[] listOfScores = new int[PhotonNetwork.playerList.Length];
        ArrayList matchedScores = new ArrayList();
        ArrayList matchedPlayers = new ArrayList();
        
        // Get the list of scores and temporary scores first.
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
            bool bFolded = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Folded);

            if (bActive && !bFolded)
            {
                int curScore = PhotonUtility.ParseInt(player.CustomProperties, PhotonEnums.Player.Scores);
                int tempScore = PhotonUtility.ParseInt(player.CustomProperties, PhotonEnums.Player.TempScores);
                listOfScores[index] = curScore;
                index++;
            }
        } // End of for each statement
        
        // Get the maximum score
        int maxScore = Mathf.Max(listOfScores.Take(index).ToArray());

        bool bContainsLocal = false;
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
            bool bFolded = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Folded);

            if (bActive && !bFolded)
            {
                int curScore = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.Scores);
                
                if (curScore == maxScore)
                {
                    matchedScores.Add(player.UserId);
                    matchedPlayers.Add(player);
                    if (player.UserId == PhotonNetwork.player.UserId)
                    {
                        bContainsLocal = true;
                    }
                }
            }
        } // End of for each statement

        if(bContainsLocal && matchedPlayers.Count > 1)
        {
            int highCardPointsLocal = PhotonUtility.GetPlayerProperties<int>((PhotonPlayer)matchedPlayers[0], PhotonEnums.Player.HighCardPoints01);
            int highCardPointsOther = PhotonUtility.GetPlayerProperties<int>((PhotonPlayer)matchedPlayers[1], PhotonEnums.Player.HighCardPoints01);
            Debug.Log("Player 01 high card 01 : " + highCardPointsLocal);
            Debug.Log("Player 02 high card 01 : " + highCardPointsOther);
            if(highCardPointsLocal > highCardPointsOther)
            {
                return (PhotonPlayer)matchedPlayers[0];
            }
            else if (highCardPointsOther > highCardPointsLocal)
            {
                return (PhotonPlayer)matchedPlayers[1];
            }
            else
            {
                return (PhotonPlayer)matchedPlayers[0];
            }
        }
        else
        {
            return (PhotonPlayer)matchedPlayers[0];
        }
    }

    /// <summary>
    /// True when exactly one points value occurs exactly twice; two pairs give false.
    /// </summary>
    private bool hasPair(Card[] cards)
    {
        int count = cards.GroupBy(card => card.points)
             .Count(group => group.Count() == 2);
        return (count == 1);
    }

    /// <summary>
    /// A single pair with no triple anywhere.
    /// </summary>
    private bool isPair(Card[] cards)
    {
        int count = cards.GroupBy(card => card.points)
            .Count(group => group.Count() == 3);
        return (count == 0) && (hasPair(cards));
    }

    /// <summary>
    /// Counts points values occurring two or more times, so a triple plus a pair also returns true.
    /// </summary>
    private bool isTwoPair(Card[] cards)
    {
        int count = cards.GroupBy(card => card.points)
             .Count(group => group.Count() >= 2);
        return count == 2;
    }

    /// <summary>
    /// Delegates to AldaRex.PR_Utility.IsSequential, which receives highestCard by ref.
    /// </summary>
    private bool isStraight(Card[] cards, ref Card highestCard)
    {
        return AldaRex.PR_Utility.IsSequential(cards, ref highestCard);
    }

    private bool hasThreeOfKind(Card[] cards)
    {
        return cards.GroupBy(card => card.points).Any(g => g.Count() == 3);
    }

    /// <summary>
    /// A triple with no separate pair.
    /// </summary>
    private bool isThreeOfKind(Card[] cards)
    {
        return hasThreeOfKind(cards) && !hasPair(cards);
    }

    /// <summary>
    /// Requires exactly seven cards, all of one CardType.
    /// </summary>
    private bool isFlush(Card[] cards)
    {
        return cards.Count() == 7 && cards
                .GroupBy(card => card.cardType).Count() == 1;
    }

    private bool isFourOfKind(Card[] cards)
    {
        return cards.GroupBy(card => card.points).Any(g => g.Count() == 4);
    }

    /// <summary>
    /// A triple plus exactly one pair; a triple with two pairs gives false because hasPair needs
    /// exactly one.
    /// </summary>
    private bool isFullHouse(Card[] cards)
    {
        return hasPair(cards) && hasThreeOfKind(cards);
    }

    private bool hasStraightFlush(Card[] cards, ref Card highestCard)
    {
        return this.isFlush(cards) && this.isStraight(cards, ref highestCard);
    }

    /// <summary>
    /// highestCard passes through both checks and may be written by each.
    /// </summary>
    private bool isStraightFlush(Card[] cards, ref Card highestCard)
    {
        return hasStraightFlush(cards, ref highestCard) && 
               !isRoyalFlush(cards, ref highestCard);
    }

    /// <summary>
    /// The lowest points must be 10, and hasStraightFlush runs only when that holds; Min throws
    /// InvalidOperationException on an empty array.
    /// </summary>
    private bool isRoyalFlush(Card[] cards, ref Card highestCard)
    {
        return cards.Min(card => card.points) == 10 && 
               hasStraightFlush(cards, ref highestCard);
    }

    /// <summary>
    /// Checks the first two slots when exactly two are filled: two points-1 cards give 23, a
    /// points-1 card with one of 10 or more gives 22, and both return true; any other hand leaves
    /// scores at -1 and returns false. Unlike CalculateScoresforBlackjack this publishes nothing.
    /// </summary>
    public bool IsBlackjack(out int scores)
    {
        int count = 0;
        scores = -1;
        foreach (Card card in cards)
        {
            if (card.points != -1)
            {
                count++;
            }
        } // End of for each statement
        if (count == 2)
        {
            if (cards[0].points == 1 && cards[1].points == 1)
            {
                scores = 23;
                return true;
            }
            else if( (cards[0].points == 1 && cards[1].points >= 10) ||
                     (cards[1].points == 1 && cards[0].points >= 10) )
            {
                scores = 22;
                return true;
            }
        }
        return false;
    }

    // ----------------------------------------------
    // Photon RPCs
    // ----------------------------------------------
    [PunRPC]
    protected void ShowRPC(string strCardType)
    {
        // Called by name from Show on the other clients; bRemote true stops Show from sending the
        // RPC again, and the null placeholder leaves placeholderCards untouched.
        this.Show(null, strCardType, true);
    }

    /// <summary>
    /// Target of the ShowCardPointsRPC call in ShowCardPoints; the receiving side applies the
    /// per-game threshold unless bForce was sent.
    /// </summary>
    [PunRPC]
    protected void ShowCardPointsRPC(int index, bool bForce)
    {
        this.ShowCardPoints(index, true, bForce);
    }

    /// <summary>
    /// Runs the hide animation on this client without sending it back out.
    /// </summary>
    [PunRPC]
    protected void HideCardPointsRPC()
    {
        this.HideCardPoints(true);
    }
}
