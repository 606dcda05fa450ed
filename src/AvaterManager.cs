/*
 * Keeps a scene-wide registry of seat avatars and passes table events to the local player's
 * avatar. A singleton is found lazily through instance. Most public methods check that myAvater
 * and its player are set, then call the matching Avater method with bRemote false, so only the
 * local seat is driven from here. Seat slots in avaters are filled by AssignAvater and cleared by
 * RemoveAvater. objAvaters is rebuilt from the children of parentAvaters by GetAllAvatersLeft, and
 * DestroyAllAvaters destroys what it holds. AssignMainAvater has to run before the forwarding
 * methods do anything, and it also tells ChipsManager to take the new avatar's position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvaterManager : MonoBehaviour
{
    /// <summary>
    /// Cached result of the scene search in instance; reset to null when the application quits.
    /// </summary>
    private static AvaterManager s_Instance = null;

    [NonSerialized] public Avater AIAvater;
    [NonSerialized] public Avater myAvater;
    public Transform parentAvaters;
    public RectTransform txtMyAvaterTextSpawnPoint;
    public RectTransform[] textSpawnpoints;
    /// <summary>
    /// One entry per seat slot, sized by PhotonNetworkManager.MaxSlots, so a valid index runs from
    /// 0 to MaxSlots - 1.
    /// </summary>
    public Avater[] avaters = new Avater[PhotonNetworkManager.MaxSlots];
    /// <summary>
    /// Stays null until GetAllAvatersLeft builds it.
    /// </summary>
    public GameObject[] objAvaters;

    public static AvaterManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                // The scene is searched only while the cache is null. If no manager exists, the
                // message is logged and null is returned, and the search runs again on the next
                // access.
                s_Instance = FindObjectOfType(typeof(AvaterManager)) as AvaterManager;

                if (s_Instance == null)
                    Debug.Log("Could not locate an AvaterManager object. \n You have to have exactly one AvaterManager in the scene.");
            }

            return s_Instance;
        }
    }

    private void OnApplicationQuit()
    {
        // With the cache cleared, any later access searches the scene again instead of returning
        // the old reference.
        s_Instance = null;
    }
    
    void Start()
    {

    }

    public Vector3 GetMyAvaterPosition()
    {
        if (myAvater != null && myAvater.parentTransform != null)
        {
            // Gives the anchored position of the local avatar's parent RectTransform. If either is
            // unset, the result is Vector3.zero, which callers cannot tell apart from a real
            // position at the origin.
            return myAvater.parentTransform.anchoredPosition3D;
        }

        return Vector3.zero;
    }

    public Vector3 GetMyAvaterSpawnpointPosition()
    {
        // There is no null check, so txtMyAvaterTextSpawnPoint must be assigned in the scene
        // before this is called.
        return txtMyAvaterTextSpawnPoint.anchoredPosition3D;
    }

    public Vector3 GetTextSpawnpointPosition()
    {
        if (myAvater != null && myAvater.parentTransform != null)
        {
            // The seat slot stored in the local player's properties picks the spawn point. For
            // example, slot 2 returns textSpawnpoints[2], so every slot value must be below
            // textSpawnpoints.Length.
            int slotIndex = PhotonUtility.GetPlayerProperties<int>(myAvater.myPlayer, PhotonEnums.Player.SlotIndex);

            return textSpawnpoints[slotIndex].anchoredPosition3D;
        }

        return Vector3.zero;
    }

    public void CheckActive()
    {
        if (myAvater != null)
        {
            // This starts the local timer without checking which player's turn it is, unlike
            // StartTimer below.
            myAvater.StartTimer(bRemote: false);
        }
    }

    public void HideAllAvaterInfos()
    {
    }

    public void GetAllAvatersLeft()
    {
        // The array is sized to every seat child, but only occupied seats are stored, packed from
        // index 0. For example, 5 seats with 3 occupied leave entries 3 and 4 null.
        objAvaters = new GameObject[parentAvaters.childCount];
        int count = 0;

        foreach (Transform t in parentAvaters)
        {
            if (t.childCount > 0)
            {
                // Only the first child of each seat is taken as that seat's avatar object.
                objAvaters[count] = t.GetChild(0).gameObject;
                count++;
            }
        }
    }

    public void StartTimer(PhotonPlayer player)
    {
        if (player == null) return;
        if (myAvater == null) return;
        if (myAvater.myPlayer == null) return;

        // Players are matched by UserId, so events for any other player are ignored here.
        if (player.UserId == myAvater.myPlayer.UserId)
        {
            myAvater.StartTimer(bRemote: false);
        }
    }

    public void StopTimer(PhotonPlayer player)
    {
        if (player == null) return;
        if (myAvater == null) return;
        if (myAvater.myPlayer == null) return;

        if (player.UserId == myAvater.myPlayer.UserId)
        {
            myAvater.StopTimer(bRemote: false);
        }
    }

    public void ShowPlaceBet()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.PlaceBet(bRemote: false);
        }
    }

    public void ShowAuto()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.ShowAuto(bRemote: false);
        }
    }

    /// <summary>
    /// Only the local seat is updated, and only when it is the sender's, as the timers match it.
    /// </summary>
    public void ShowEmoji(PhotonPlayer emojiPlayer, int type)
    {
        if (emojiPlayer != null && myAvater != null && myAvater.myPlayer != null && emojiPlayer.UserId == myAvater.myPlayer.UserId)
        {
            myAvater.ShowEmoji(type, bRemote: false);
        }
    }

    public void ShowChatMessage(string message)
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            // The two extra string arguments are always passed empty from this path.
            myAvater.ShowChatMessage(message, string.Empty, string.Empty, bRemote: false);
        }
    }

    public void AssignMainAvater(Avater avater)
    {
        // myAvater is set before ChipsManager is notified so that it reads the new avatar.
        myAvater = avater;

        ChipsManager.instance.AssignMyAvaterPosition();
    }

    public void AssignAvater(int index, Avater avater)
    {
        // There is no bounds check, so index must fall within the MaxSlots range.
        avaters[index] = avater;
    }

    public void UpdateMoney()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            // The displayed money is replaced with the credits left as reported by PlayerUtility.
            myAvater.Money = PlayerUtility.GetPlayerCreditsLeft();
        }
    }

    public void CheckFirstCards()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.CheckFirstCards();
        }
    }

    public void CheckDealer()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.CheckDealer();
        }
    }

    public void AddCard(int curCardIndex, string strCardInfo)
    {
        Debug.Log("Adding card : " + strCardInfo);

        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.AddCard(curCardIndex, strCardInfo);
        }
    }

    public void ResetAvaters()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.ClearCards();
        }
    }

    public void UpdatePlayerInfo()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.UpdateMyPlayerInfo();
        }
    }

    public void ShowAvaterFold()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.ShowFold(bRemote: false);
        }
    }

    public void HideAvaterFold()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.HideFold(bRemote: false);
        }
    }

    public void ShowAvaterScores(int scores)
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.ShowScores(scores, bRemote: false);
        }
    }

    public void HideAvaterScores()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.HideScores(bRemote: false);
        }
    }

    public void ShowBetMoney(int money)
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.ShowBetMoney(money, bRemote: false);
        }
    }

    public void HideBetMoney()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.HideBetMoney(bRemote: false);
        }
    }

    public void PlayAvaterAnimation()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.HideBetMoney(bRemote: false);
        }
    }

    public void ShowDealerStatus()
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.ShowDealerStatus(bRemote: false);
        }
    }

    public void ShowAvaterFinalScores(string finalScores)
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.ShowFinalScores(finalScores, bRemote: false);
        }
    }

    public void CalculateWinLost(ArrayList winnerList, int excludedIndex = -1)
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.CalculateWinLost(winnerList);
        }
    }

    public void CalculateWinLostShow(List<PokerHandComparer> winnersList)
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.CalculateWinLostShow(winnersList);
        }
    }
    
    public void CalculateWinLostBuGyi(List<BuGyiHandComparer> winnersList)
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.CalculateWinLostBuGyi(winnersList);
        }
    }
    
    public void CalculateWinLostBlackJack(PhotonPlayer dealer)
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.CalculateWinLostBlackJack(dealer);
        }
    }

    public void CalculateIndividualWinLostBlackJack(PhotonPlayer dealer, string[] earlyWinnerIDs, List<PhotonPlayer> earlyWinnerList)
    {
        // The array is copied into a list before the avatar checks. A null earlyWinnerIDs
        // therefore throws even when no local avatar is set.
        List<string> earlyWinnerIDList = new List<string>(earlyWinnerIDs);

        if (myAvater != null && myAvater.myPlayer != null)
        {
            // Settlement against the dealer runs only if the local UserId is among the early
            // winners. For example, IDs {"a","b"} with local "b" settle, while local "c" does
            // nothing.
            if (earlyWinnerIDList.Contains(myAvater.myPlayer.UserId))
            {
                myAvater.CalculateWinLostBlackJack(dealer);
            }
        }
    }
    
    public void CalculateWinLostShanKoeMee(PhotonPlayer dealer)
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            myAvater.CalculateWinLostShanKoeMee(dealer);
        }
    }
    
    public void CalculateWinLostKoeMee(PhotonPlayer dealer)
    {
        if (myAvater != null && myAvater.myPlayer != null)
        {
            // This goes through the same Avater settlement method as CalculateWinLostShanKoeMee.
            myAvater.CalculateWinLostShanKoeMee(dealer);
        }
    }

    public void CalculateIndividualWinLostShanKoeMee(PhotonPlayer dealer, string[] earlyWinnerIDs, List<PhotonPlayer> earlyWinnerList)
    {
        List<string> earlyWinnerIDList = new List<string>(earlyWinnerIDs);

       
        if (myAvater != null && myAvater.myPlayer != null)
        {
            // This uses the same early-winner filter as the blackjack variant before settling
            // against the dealer.
            if (earlyWinnerIDList.Contains(myAvater.myPlayer.UserId))
            {
                myAvater.CalculateWinLostShanKoeMee(dealer);
            }
        }
    }

    public void DestroyAllAvaters()
    {
        // objAvaters must already have been built by GetAllAvatersLeft, because a null array makes
        // this loop throw.
        foreach(GameObject avater in objAvaters)
        {
            Destroy(avater);
        }
    }

    public void RemoveAvater(int index)
    {
        // An index of -1 means no seat and returns at once. Indexes at or past the array length
        // are skipped by the length check.
        if (index == -1) return;

        if (avaters.Length > index)
        {
            avaters[index] = null;
        }
    }
}
