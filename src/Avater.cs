/*
 * Drives one player's seat avatar at a networked card or dice table, with one copy of each avatar
 * on every client in the Photon room. Whoever sets a property such as Name or Money updates its
 * own widgets, raises the matching C# event and sends an RPC to the other clients; their
 * *ChangedRPC handlers store the value and refresh their widgets without sending it on. The
 * Show/Hide/timer methods use a bRemote flag the same way. The local call updates Box_MyAvater and
 * sends the RPC, and the RPC handler calls back with bRemote true to animate the avatar's own
 * overlay. Start runs Started, which seats the owner's copy from the local player and has remote
 * copies request player info. Turn timers are LeanTween tweens whose completion plays an automatic
 * move.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using AldaRex;
using System;
using System.Collections.Generic;
using System.Linq;
using Photon;
using ExitGames.Client.Photon;

/// <summary>
/// Represents an avatar model in the game
/// </summary>
public class Avater : Photon.MonoBehaviour
{
    public UI_Button btnAvater;
    /// <summary>
    /// iconAvater is the default portrait that Started and UpdatePlayerInfoRPC assign before any
    /// remote image loads. The two placeholders fill the badge and sticker images while their URLs
    /// load.
    /// </summary>
    public Sprite iconAvater, placeholderBadge, placeholderSticker;
    public UI_ProgressBar progressBar;
    public AvaterCard avaterCard;
    /// <summary>
    /// Only one of these two groups is left active. Started hides both, then re-enables coins or
    /// gems according to GlobalVariables.bIsCoins.
    /// </summary>
    public GameObject[] objCoins, objGems;
    public GameObject objBackMyTurn, objAvaterInfo;

    public UI_Image imgIcon, imgBadge, imgSticker;
    public FontSelector txtName, txtMoney, txtBetMoney, txtScores, txtChat, txtFinalScores;

    public EmojiAnimator objEmoji;
    /// <summary>
    /// These overlays start at zero scale, set in Show. Most are later revealed with ScaleAndHide
    /// for a time based on animationStay.
    /// </summary>
    public AnimatedObject objMyTurn, objWon, objLost, objDraw, obj2X, obj3X, obj5X, objAuto,
                          objFinalScores, objMoney, objBetMoney, backName, objMainAvaterBox, objYoureHere,
                          objScores, vipBadge, objDealer, objFolded;

    /// <summary>
    /// Used as the end point of the gift animation in onAvaterClicked. UpdatePlayerInfoRPC replaces
    /// it with the RectTransform of the seat's spawn point.
    /// </summary>
    public RectTransform parentTransform;

    /// <summary>
    /// The Photon player this avatar stands for. The owner's copy sets it in Started, and other
    /// copies learn it through UpdatePlayerInfoRPC. Many methods return early while it is null.
    /// </summary>
    protected PhotonPlayer _myPlayer;
    protected string _role, _playerName, _picture_url, _strChatMessage, _strFinalScores;
    /// <summary>
    /// slotIndex stays -1 until a seat index is read from the player's properties. _curCardIndex
    /// holds the index of the last card added, not a count of cards.
    /// </summary>
    protected int _scores, _curCardIndex, slotIndex = -1;
    protected long _money, _betmoney;
    /// <summary>
    /// One card type per card position, five positions. AddCard and OnCardAddedRPC reject indexes
    /// outside 0..4, and ClearCards resets every slot to null.
    /// </summary>
    protected string[] _strCardTypes = new string[5];
    protected bool _bDealer, _bVIP, _bFolded, _bActive;

    /// <summary>
    /// bProgressShowing is true from StartTimer or PlaceBet until StopTimer. RollTheDice and
    /// OnApplicationPause act only while it is set.
    /// </summary>
    protected bool bShowedPointer, bShowedFolded, bProgressShowing;
    /// <summary>
    /// Id of the running timer tween, or -1 when none runs. StopTimer cancels tweens only when this
    /// is not -1.
    /// </summary>
    protected int uniqueTweenId = -1;
    /// <summary>
    /// Base display time in seconds for ScaleAndHide overlays. Turn and chat bubbles use half of it
    /// (2 s), draw and multiplier badges add 1 (5 s), and Auto adds 6 (10 s).
    /// </summary>
    protected float animationStay = 4;
    
    protected Card[] cards;
    protected PR_Player player;

    /// <summary>
    /// These events are raised only by the On*Changed methods that the property setters call. The
    /// *ChangedRPC handlers write the backing fields directly and raise none of them.
    /// </summary>
    public event EventHandler NameChanged;
    public event EventHandler PictureURLChanged;
    public event EventHandler ScoresChanged;
    public event EventHandler MoneyChanged;
    public event EventHandler BetMoneyChanged;
    public event EventHandler FinalScoreChanged;
    public event EventHandler ChatMessageChanged;
    public event EventHandler RoleChanged;
    public event EventHandler PhotonPlayerChanged;
    public event EventHandler CurCardIndexChanged;
    public event EventHandler VIPStatusChanged;
    public event EventHandler FoldConditionChanged;
    public event EventHandler ActiveChanged;
    public event EventHandler DealerChanged;
    public event EventHandler CardsAdded;

    /// <summary>
    /// Every On*Changed method follows the same order: raise the event, refresh any local widget,
    /// then send the value to Others. There is no ownership check here, so setting a property on
    /// any client's copy broadcasts it.
    /// </summary>
    protected virtual void OnRoleChanged()
    {
        if (RoleChanged != null)
        {
            RoleChanged(this, EventArgs.Empty);
        }

        // Others rather than All, because this client already holds the new value and must not
        // receive it back.
        photonView.RPC("RoleChangedRPC", PhotonTargets.Others, _role);
    }

    protected virtual void OnNameChanged()
    {
        if (NameChanged != null)
        {
            NameChanged(this, EventArgs.Empty);
        }

        if (txtName != null)
        {
            txtName.SetText(_playerName);
        }

        photonView.RPC("NameChangedRPC", PhotonTargets.Others, _playerName);
    }

    protected virtual void OnPictureURLChanged()
    {
        if (PictureURLChanged != null)
        {
            PictureURLChanged(this, EventArgs.Empty);
        }

        // Loads the picture directly from the URL. The RPC below makes each remote copy run
        // PictureURLChangedRPC and load the same URL.
        imgIcon.LoadImage(_picture_url);

        photonView.RPC("PictureURLChangedRPC", PhotonTargets.Others, _picture_url);
    }

    protected virtual void OnScoresChanged()
    {
        if (ScoresChanged != null)
        {
            ScoresChanged(this, EventArgs.Empty);
        }

        if (txtScores != null)
        {
            txtScores.SetText(_scores.ToString());
        }

        photonView.RPC("ScoresChangedRPC", PhotonTargets.Others, _scores);
    }

    protected virtual void OnMoneyChanged()
    {
        if (MoneyChanged != null)
        {
            MoneyChanged(this, EventArgs.Empty);
        }

        // The amount is shown in MyUtility's short currency form, and the RPC sends the raw long
        // so remote copies format it themselves.
        txtMoney.SetText(MyUtility.toShortCurrency(_money));

        photonView.RPC("MoneyChangedRPC", PhotonTargets.Others, _money);
    }

    protected virtual void OnBetMoneyChanged()
    {
        if (BetMoneyChanged != null)
        {
            BetMoneyChanged(this, EventArgs.Empty);
        }

        txtBetMoney.SetText(MyUtility.toShortCurrency(_betmoney));

        photonView.RPC("BetMoneyChangedRPC", PhotonTargets.Others, _betmoney);
    }

    protected virtual void OnFinalScoreChanged()
    {
        if (FinalScoreChanged != null)
        {
            FinalScoreChanged(this, EventArgs.Empty);
        }

        txtFinalScores.SetText(_strFinalScores);

        photonView.RPC("FinalScoresChangedRPC", PhotonTargets.Others, _strFinalScores);
    }

    protected virtual void OnChatMessageChanged()
    {
        if (ChatMessageChanged != null)
        {
            ChatMessageChanged(this, EventArgs.Empty);
        }

        txtChat.SetText(_strChatMessage);

        photonView.RPC("ChatMessageChangedRPC", PhotonTargets.Others, _strChatMessage);
    }

    protected virtual void OnCurCardIndexChanged()
    {
        if (CurCardIndexChanged != null)
        {
            CurCardIndexChanged(this, EventArgs.Empty);
        }

        photonView.RPC("CurCardIndexChangedRPC", PhotonTargets.Others, _curCardIndex);
    }

    protected virtual void OnVIPStatusChanged()
    {
        if (VIPStatusChanged != null)
        {
            VIPStatusChanged(this, EventArgs.Empty);
        }

        // Changing VIP status here does not show or hide vipBadge. The badge is set only in
        // Started and UpdatePlayerInfoRPC.
        photonView.RPC("VIPStatusChangedRPC", PhotonTargets.Others, _bVIP);
    }

    protected virtual void OnFoldConditionChanged()
    {
        if (FoldConditionChanged != null)
        {
            FoldConditionChanged(this, EventArgs.Empty);
        }

        // Only the flag is shared. Showing the fold marker goes through ShowFold/HideFold or
        // ApplyFold.
        photonView.RPC("FoldConditionChangedRPC", PhotonTargets.Others, _bFolded);
    }

    protected virtual void OnActiveChanged()
    {
        if (ActiveChanged != null)
        {
            ActiveChanged(this, EventArgs.Empty);
        }

        // The icon tint is updated before the value goes out, and ActiveChangedRPC applies the
        // same tint on the other clients.
        ApplyActive();

        photonView.RPC("ActiveChangedRPC", PhotonTargets.Others, _bActive);
    }

    protected virtual void OnDealerChanged()
    {
        if (DealerChanged != null)
        {
            DealerChanged(this, EventArgs.Empty);
        }

        // ApplyDealer decides where the dealer marker appears: in Box_MyAvater for the owner's
        // copy, or on the avatar for other copies.
        ApplyDealer();

        photonView.RPC("DealerChangedRPC", PhotonTargets.Others, _bDealer);
    }

    protected virtual void OnCardAdded(int cardIndex, string strCardType)
    {
        if (CardsAdded != null)
        {
            CardsAdded(this, EventArgs.Empty);
        }

        // Remote copies store the card type at the same index, but they do not move their own
        // _curCardIndex.
        photonView.RPC("OnCardAddedRPC", PhotonTargets.Others, cardIndex, strCardType);
    }

    /// <summary>
    /// None of these setters compares the old value with the new one. Every assignment, even of the
    /// same value, raises the event and sends an RPC.
    /// </summary>
    public string Role
    {
        get
        {
            return _role;
        }
        set
        {
            _role = value;
            OnRoleChanged();
        }
    }

    public string Name
    {
        get
        {
            return _playerName;
        }
        set
        {
            _playerName = value;
            OnNameChanged();
        }
    }

    public string PictureURL
    {
        get
        {
            return _picture_url;
        }
        set
        {
            _picture_url = value;
            OnPictureURLChanged();
        }
    }

    public int Scores
    {
        get
        {
            return _scores;
        }
        set
        {
            _scores = value;
            OnScoresChanged();
        }
    }

    public long Money
    {
        get
        {
            return _money;
        }
        set
        {
            _money = value;
            OnMoneyChanged();
        }
    }

    public long BetMoney
    {
        get
        {
            return _betmoney;
        }
        set
        {
            _betmoney = value;
            OnBetMoneyChanged();
        }
    }

    public string FinalScores
    {
        get
        {
            return _strFinalScores;
        }
        set
        {
            _strFinalScores = value;
            OnFinalScoreChanged();
        }
    }

    public string ChatMessage
    {
        get
        {
            return _strChatMessage;
        }
        set
        {
            _strChatMessage = value;
            OnChatMessageChanged();
        }
    }

    /// <summary>
    /// A plain setter with no event and no RPC. Each client fills in its own copy of this
    /// reference.
    /// </summary>
    public PhotonPlayer myPlayer
    {
        get
        {
            return _myPlayer;
        }
        set
        {
            _myPlayer = value;
        }
    }

    public bool VIP
    {
        get
        {
            return _bVIP;
        }
        set
        {
            _bVIP = value;
            OnVIPStatusChanged();
        }
    }

    public bool Folded
    {
        get
        {
            return _bFolded;
        }
        set
        {
            _bFolded = value;
            OnFoldConditionChanged();
        }
    }

    public bool Active
    {
        get
        {
            return _bActive;
        }
        set
        {
            _bActive = value;
            OnActiveChanged();
        }
    }

    public bool Dealer
    {
        get
        {
            return _bDealer;
        }
        set
        {
            _bDealer = value;
            OnDealerChanged();
        }
    }

    /// <summary>
    /// A card is stored only if its index is 0..4 and its type is not already held in any slot. A
    /// repeated type is dropped silently, as is a null type while any slot is empty, because
    /// Contains then finds a null slot.
    /// </summary>
    public void AddCard(int cardIndex, string strCardType)
    {
        if (cardIndex >= 0 && cardIndex < _strCardTypes.Length && !_strCardTypes.Contains(strCardType))
        {
            // Records the index just added, so after cards 0,1,2 it is 2. CheckFirstCards relies
            // on it staying 0 or below before any card past the first.
            _curCardIndex = cardIndex;
            _strCardTypes[cardIndex] = strCardType;
            OnCardAdded(cardIndex, strCardType);
        }
    }
    
    /// <summary>
    /// Loads the opening hand when no card past index 0 is recorded and the player is known.
    /// GetFirstCards returns comma-separated types; for example "X,Y" becomes AddCard(0,"X") then
    /// AddCard(1,"Y"). Parts beyond the fifth fail AddCard's bounds check.
    /// </summary>
    public void CheckFirstCards()
    {
        if (_curCardIndex <= 0 && myPlayer != null)
        {
            string cardType = PhotonCardgameManager.instance.GetFirstCards(myPlayer.UserId);
            // An empty result means no cards have been dealt to this user yet, so nothing is
            // added.
            if (cardType != string.Empty)
            {
                string[] curCards = cardType.Split(',');
                for (int i = 0; i < curCards.Length; i++)
                {
                    AddCard(i, curCards[i]);
                }
            }
        }
    }

    /// <summary>
    /// Compares this avatar's user id with the CurDealer room property. Because the Dealer setter
    /// always broadcasts, every call also sends DealerChangedRPC, and CheckActive calls this every
    /// 3 s on the owner.
    /// </summary>
    public void CheckDealer()
    {
        if (_myPlayer == null) return;

        string curUserID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);        

        if (_myPlayer.UserId == curUserID)
        {
            Dealer = true;
        }
        else
        {
            Dealer = false;
        }
    }

    /// <summary>
    /// Setup that runs once from Start. Its order matters: currency icons first, then owner-only
    /// seating and UI, then a request for info on remote copies, and finally the scale-in animation
    /// and the click listener that every copy gets.
    /// </summary>
    protected virtual void Started()
    {
        imgIcon.AssignDefault(iconAvater);

        //show coins or gems based on config setting
        foreach (GameObject go in objCoins)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in objGems)
        {
            go.SetActive(false);
        }

        if (GlobalVariables.bIsCoins)
        {
            foreach (GameObject go in objCoins)
            {
                go.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject go in objGems)
            {
                go.SetActive(true);
            }
        }

        //first we need to identify whether this avater belongs to you (the current player)
        if (photonView.isMine)
        {
            myPlayer = PhotonNetwork.player;
            player = GlobalVariables.Player;

            // These are read from this client's Photon player properties. The setters for Active,
            // Name and Money each send their value to the other copies of this avatar.
            Active = PhotonUtility.GetPlayerProperties<bool>(myPlayer, PhotonEnums.Player.Active);
            slotIndex = PhotonUtility.GetPlayerProperties<int>(myPlayer, PhotonEnums.Player.SlotIndex);

            Name = player.name;
            Money = PlayerUtility.GetPlayerCreditsLeft();            

            imgIcon.LoadImage(MyUtility.ProfileIconURL());

            //Check VIP
            if (player.isVIP())
            {
                vipBadge.Show();
            }
            else
            {
                vipBadge.Hide();
            }            

            // The owner's details appear in the Box_MyAvater panel instead, so the avatar's own
            // info block and money label are hidden.
            objAvaterInfo.gameObject.SetActive(false);

            Box_MyAvater.instance.Show(this);
            objMoney.Hide();

            if (backName != null)
            {
                backName.HideInstant();
            }

            // This card hookup is skipped when no AvaterCardManager exists in the scene.
            if(AvaterCardManager.instance != null)
            {
                AvaterCardManager.instance.AssignAvaterCard(avaterCard);
                AvaterCardManager.instance.AssignMyAvaterCard(Box_MyAvater.instance.avaterCard);
            }            

            Box_InternetSignal.instance.Show();

            AvaterManager.instance.AssignMainAvater(this);
            // Only the owner polls: CheckActive runs 2 s after start and then every 3 s,
            // refreshing the dealer and active flags.
            InvokeRepeating("CheckActive", 2f, 3f);
        }
        else
        {
            // A remote copy that does not yet know its player asks every client. Only the owner's
            // copy answers, in RequestPlayerInfoRPC, with UpdatePlayerInfoRPC sent to All.
            if (myPlayer == null)
            {
                photonView.RPC(PhotonEnums.RPC.RequestPlayerInfoRPC, PhotonTargets.All);
            }
        }

        if (txtScores != null)
        {
            txtScores.SetText("0");
        }

        // Starts at zero scale so the tween in Show grows the avatar to full size.
        transform.localScale = new Vector3(0, 0, 0);

        Show();

        // Button callbacks are found by method name, so onAvaterClicked must keep this exact name.
        btnAvater.AddEventListener(gameObject, "onAvaterClicked", "onSelectionChanged");

        objBetMoney.Hide();
    }

    // Use this for initialization
    void Start()
    {
        Started();
    }

    void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so a disabled avatar gets no refresh
        // callbacks.
        PR_Events.onPlayerRefresh += onPlayerRefresh;
    }

    void OnDisable()
    {
        PR_Events.onPlayerRefresh -= onPlayerRefresh;
    }

    /// <summary>
    /// Refreshes the money only on the owner's copy that stands for the local user. Other avatars
    /// on this client ignore the refresh.
    /// </summary>
    void onPlayerRefresh(bool val)
    {
        if(_myPlayer != null && photonView.isMine == true && _myPlayer.UserId == PhotonNetwork.player.UserId)
        {
            player = GlobalVariables.Player;
            Money = PlayerUtility.GetPlayerCreditsLeft();
        }
    }

    /// <summary>
    /// Fills the owner's values from the global player data and the local player's Photon
    /// properties. Each setter broadcasts its value. It also publishes the badge URL parsed from
    /// key_value_data as a player property, which UpdatePlayerInfoRPC reads on every client.
    /// </summary>
    public void UpdateMyPlayerInfo()
    {
        player = GlobalVariables.Player;
        Name = player.name;
        Money = PlayerUtility.GetPlayerCreditsLeft();
        Folded = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Folded);
        Active = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Active);
        PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.BadgeURL, PR_Utility.ParseString(GlobalVariables.Player.key_value_data, "badge_url", false));
    }

    /// <summary>
    /// Show this avatar.
    /// </summary>
    protected virtual void Show()
    {
        // Scales the whole avatar to 1 over 0.5 s, while every overlay below is set to zero scale
        // so that none of them shows until it is triggered.
        transform.DOScale(1, 0.5f).SetEase(Ease.OutQuart);

        objEmoji.transform.localScale = Vector3.zero;
        objMyTurn.transform.localScale = Vector3.zero;
        objWon.transform.localScale = Vector3.zero;
        objLost.transform.localScale = Vector3.zero;
        objDraw.transform.localScale = Vector3.zero;
        obj2X.transform.localScale = Vector3.zero;
        obj3X.transform.localScale = Vector3.zero;
        obj5X.transform.localScale = Vector3.zero;
        objFinalScores.transform.localScale = Vector3.zero;
        objYoureHere.transform.localScale = Vector3.zero;
        if (objScores != null)
        {
            objScores.transform.localScale = Vector3.zero;
        }

        vipBadge.transform.localScale = Vector3.zero;
        objDealer.transform.localScale = Vector3.zero;
        objFolded.transform.localScale = Vector3.zero;

        // The "you're here" marker is shown only on the owner's own avatar, for animationStay
        // seconds.
        if (photonView.isMine)
        {
            objYoureHere.ScaleAndHide(animationStay);
        }        
    }

    /// <summary>
    /// Clear the cards.
    /// </summary>
    public void ClearCards()
    {
        _curCardIndex = 0;
        objFolded.Hide();
        Box_MyAvater.instance.HideFolded();
        
        Array.Clear(_strCardTypes, 0, _strCardTypes.Length);
    }

    /// <summary>
    /// A click does one of two things. With a gift pending it sends the gift to this avatar's
    /// player. Otherwise it opens the profile of another player.
    /// </summary>
    void onAvaterClicked()
    {
        //Check if player is sending gift
        if (GlobalVariables.ingameGift != null)
        {
            // A gift cannot go to your own avatar. The pending gift is kept, so another avatar can
            // still be chosen.
            if (photonView.isMine)
            {
                ToastBox.instance.Show("ID_CantSendToOwnAvater");
                return;
            }

            string strReceiverID = PhotonUtility.GetPlayerProperties<string>(myPlayer, PhotonEnums.Player.PlayerID);
            PR_IngameGift.SendGiftToPlayers(GlobalVariables.ingameGift.my_id, strReceiverID);

            // Sent to All, the sender included, so every client animates the gift from the
            // sender's avatar to this avatar's seat.
            photonView.RPC(PhotonEnums.RPC.SendGiftRPC, PhotonTargets.All,
                AvaterManager.instance.GetMyAvaterPosition(),
                parentTransform.anchoredPosition3D,
                GlobalVariables.ingameGift.toJson());

            // Clearing the pending gift makes the next click open a profile again.
            GlobalVariables.ingameGift = null;
            return;
        }

        //View player profile if you click on an opponent avater...
        if (myPlayer.UserId != PhotonNetwork.player.UserId)
        {
            Box_OtherPlayerProfile.instance.Show(myPlayer.toPRPlayer());
        }
    }    

    /// <summary>
    /// Runs every 3 s on the owner. It refreshes the dealer flag first, then rereads Active from
    /// the player properties; the setter re-sends ActiveChangedRPC on every call.
    /// </summary>
    public virtual void CheckActive()
    {
        CheckDealer();

        if (myPlayer == null && photonView.isMine == true) return;

        Active = PhotonUtility.GetPlayerProperties<bool>(myPlayer, PhotonEnums.Player.Active);
    }

    /// <summary>
    /// Starts an 18 s turn timer. A linear tween runs from 0 to 1, fills the progress bar through
    /// onProgressUpdate and calls onProgressComplete at the end. The local call also starts the
    /// Box_MyAvater timer and makes the other clients run their own copy with bRemote true, so each
    /// client times the turn itself.
    /// </summary>
    public void StartTimer(bool bRemote = false)
    {
        if (myPlayer == null) return;

        bProgressShowing = true;

        progressBar.SetAmount(0);

        float duration = 18;

        uniqueTweenId = LeanTween.value(gameObject, 0, 1, duration).setOnUpdate(onProgressUpdate).setEase(LeanTweenType.linear).setOnComplete(onProgressComplete).id;

        if (!bRemote) //local method
        {
            Box_MyAvater.instance.StartTimer(duration);
            photonView.RPC(PhotonEnums.RPC.StartTimerRPC, PhotonTargets.Others);
        }
        else //remote method
        {
            // On the other clients, the turn is announced with the "ID_MyTurn" text in the chat
            // bubble, shown for 2 s.
            txtChat.SetText("ID_MyTurn", true);
            objMyTurn.ScaleAndHide(animationStay / 2);
        }
    }

    /// <summary>
    /// Starts a 15 s betting timer in the same way as StartTimer, but its completion goes to
    /// onPlaceBetProgressComplete. Remote copies show no bubble.
    /// </summary>
    public void PlaceBet(bool bRemote = false)
    {
        if (myPlayer == null) return;

        bProgressShowing = true;

        progressBar.SetAmount(0);

        float duration = 15;

        uniqueTweenId = LeanTween.value(gameObject, 0, 1, duration).setOnUpdate(onProgressUpdate).setEase(LeanTweenType.linear).setOnComplete(onPlaceBetProgressComplete).id;

        if (!bRemote) //local method
        {
            Box_MyAvater.instance.StartTimer(duration, true);
            photonView.RPC(PhotonEnums.RPC.PlaceBetRPC, PhotonTargets.Others);
        }
    }

    public void StopTimer(bool bRemote = false)
    {
        if (uniqueTweenId != -1)
        {
            // LeanTween.cancel on the GameObject stops every tween on this object, not only the
            // one with uniqueTweenId.
            LeanTween.cancel(gameObject);
        }

        uniqueTweenId = -1;

        bProgressShowing = false;

        progressBar.SetAmount(0);

        // Only a local stop is passed on. The remote call comes from StopTimerRPC and must not
        // send another RPC.
        if (!bRemote)
        {
            Box_MyAvater.instance.StopTimer();
            photonView.RPC("StopTimerRPC", PhotonTargets.Others);
        }
    }

    /// <summary>
    /// Rolls only on the client whose user owns this avatar, and only while the timer is still
    /// running. Other clients' completions do nothing here.
    /// </summary>
    void RollTheDice()
    {
        if (myPlayer != null && bProgressShowing && PhotonNetwork.player.UserId == myPlayer.UserId)
        {
            Box_DiceBet.instance.Hide();

            PhotonDiceGameManager.instance.RollDice();
        }
    }

    /// <summary>
    /// On the owner, an expired turn makes the automatic move. Show, TexasPoker, Show_AllIns and
    /// BuuGyi fold. Other games fold if the card bet box is active and otherwise check. On other
    /// clients, only a Master controller schedules a possible kick.
    /// </summary>
    void AutoDecideRound()
    {
        if (photonView.isMine)
        {
            if (GlobalVariables.gameType == GameType.Show ||
                GlobalVariables.gameType == GameType.TexasPoker ||
                GlobalVariables.gameType == GameType.Show_AllIns ||
                GlobalVariables.gameType == GameType.BuuGyi)
            {
                Box_ShowRaise.instance.onFold();
            }
            else
            {
                if (Box_CardBet.instance.bActive)
                {
                    Box_CardBet.instance.onFold();
                }
                else
                {
                    Box_CardDecision.instance.onCheck();
                }
            }
        }
        else
        {
            if (GlobalVariables.controllerType == ControllerType.Master)
            {
                StartCoroutine(AutokickBehavior(myPlayer));
            }
        }
    }

    /// <summary>
    /// Same as AutoDecideRound for an expired betting timer. In the Show family it also clears
    /// LastDecidingPlayer before folding. Every non-owner schedules the kick here, but
    /// AutokickBehavior still acts only on the master client.
    /// </summary>
    void AutoDecidePlaceBet()
    {
        if (photonView.isMine)
        {
            if (GlobalVariables.gameType == GameType.Show ||
                GlobalVariables.gameType == GameType.TexasPoker ||
                GlobalVariables.gameType == GameType.Show_AllIns)
            {
                PhotonUtility.SetRoomProperties(PhotonEnums.Room.LastDecidingPlayer, string.Empty);
                Box_ShowRaise.instance.onFold();
            }
            else
            {
                if (Box_CardBet.instance.bActive)
                {
                    Box_CardBet.instance.onFold();
                }
                else
                {
                    Box_CardDecision.instance.onCheck();
                }
            }
        }
        else
        {
            StartCoroutine(AutokickBehavior(myPlayer));
        }
    }


    /// <summary>
    /// Waits 4 s, then kicks only if this client is the master client, the player is still the
    /// LastDecidingPlayer and more than two players are active. For example, with 3 active players
    /// a stalled player is kicked; with 2 nobody is kicked.
    /// </summary>
    protected virtual IEnumerator AutokickBehavior(PhotonPlayer playerToKick)
    {
        yield return new WaitForSeconds(4);

        PhotonPlayer curDecidingPlayer = PhotonNetworkManager.instance.GetPhotonPlayerFromUserID(PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.LastDecidingPlayer));

        //If I am the master client & Player to kick is the currently deciding player & Active Player > 2
        if (PhotonNetwork.isMasterClient &&
            playerToKick.UserId == curDecidingPlayer.UserId &&
            PhotonNetworkManager.instance.GetNumActivePlayers() > 2)
        {            
            PhotonNetworkManager.instance.KickPlayer(playerToKick, photonView);
        }
    }

    void onProgressUpdate(float val)
    {
        progressBar.SetAmount(val);
    }

    /// <summary>
    /// Game types not listed take no automatic action but still stop the timer. Completion fires on
    /// every client; only the owner's stops the copies on the others, so a copy that ends first
    /// cannot cancel the owner's timer before its automatic move.
    /// </summary>
    void onProgressComplete()
    {
        switch (GlobalVariables.gameType)
        {
            case GameType.DiceTraditional:
                RollTheDice();
                break;
            case GameType.DiceInternational:
                RollTheDice();
                break;
            case GameType.Show:
                AutoDecideRound();
                break;
            case GameType.Show_AllIns:
                AutoDecideRound();
                break;
            case GameType.TexasPoker:
                AutoDecideRound();
                break;
            case GameType.Blackjack:
                AutoDecideRound();
                break;
            case GameType.ShanKoeMee:
                AutoDecideRound();
                break;
            case GameType.KoeMee:
                AutoDecideRound();
                break;
            case GameType.BuuGyi:
                AutoDecideRound();
                break;
        }

        // Every client's tween ends here. Passing !isMine means only the owner's StopTimer sends
        // StopTimerRPC.
        StopTimer(!photonView.isMine);
    }

    /// <summary>
    /// Only Blackjack and ShanKoeMee make an automatic betting move. In every other game the timer
    /// just stops.
    /// </summary>
    void onPlaceBetProgressComplete()
    {
        switch (GlobalVariables.gameType)
        {
            case GameType.Blackjack:
                AutoDecidePlaceBet();
                break;
            case GameType.ShanKoeMee:
                AutoDecidePlaceBet();
                break;
        }

        StopTimer(!photonView.isMine);
    }

    /// <summary>
    /// On returning from pause while a timer runs, the network manager's idle time is reset.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus && bProgressShowing)
        {
            PhotonNetworkManager.instance.ResetIdleTime();
        }
    }

    /// <summary>
    /// Activates the fold object first so that its Show/Hide animation can run, then chooses
    /// between them from _bFolded.
    /// </summary>
    protected void ApplyFold()
    {
        objFolded.gameObject.SetActive(true);

        if (_bFolded)
        {
            objFolded.Show();
        }
        else
        {
            objFolded.Hide();            
        }
    }

    /// <summary>
    /// Active players keep a full-colour icon, and inactive ones are tinted to 50% grey.
    /// </summary>
    protected void ApplyActive()
    {
        if (_bActive)
        {
            imgIcon.imgIcon.color = new Color(1, 1, 1);
        }
        else
        {
            imgIcon.imgIcon.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// The owner's dealer state is shown in Box_MyAvater. Other copies show or hide the marker on
    /// the avatar itself.
    /// </summary>
    protected void ApplyDealer()
    {
        if (photonView.isMine)
        {
            Box_MyAvater.instance.ApplyDealer(_bDealer);            
        }
        else
        {
            if (_bDealer)
            {
                if (player != null)
                {
                    Debug.Log("Showing avater dealer : " + player.name);
                }

                objDealer.Show();
            }
            else
            {
                if (player != null)
                {
                    Debug.Log("Hiding avater dealer : " + player.name);
                }

                objDealer.Hide();
            }
        }
    }

    /// <summary>
    /// Sends your player info (avater) to all other players
    /// </summary>
    public virtual void UpdatePlayerInfo()
    {
        if (photonView.isMine)
        {
            photonView.RPC("UpdatePlayerInfoRPC", PhotonTargets.All, PhotonNetwork.player);
        }
    }

    /// <summary>
    /// Local: show the fold state in Box_MyAvater and tell the others. Remote, from ShowFoldRPC:
    /// show the marker on this avatar.
    /// </summary>
    public void ShowFold(bool bRemote = false)
    {
        if (!bRemote) //local
        {
            Box_MyAvater.instance.ShowFolded();
            photonView.RPC("ShowFoldRPC", PhotonTargets.Others);
        }
        else //remote
        {            
            objFolded.Show();
        }
    }

    public void HideFold(bool bRemote = false)
    {
        if (!bRemote) //local
        {
            Box_MyAvater.instance.HideFolded();
            photonView.RPC("HideFoldRPC", PhotonTargets.Others);
        }
        else //remote
        {
            objFolded.Hide();
        }
    }

    /// <summary>
    /// An inactive avatar returns before the RPC, so nothing is sent, and each remote copy checks
    /// its own Active again. Without txtScores, objScores is not shown.
    /// </summary>
    public void ShowScores(int scores, bool bRemote = false)
    {
        //don't show score if player is inactive
        if (!Active) return;

        if (txtScores != null)
        {
            txtScores.SetText(scores.ToString());
            objScores.Show();
        }

        if (!bRemote)
        {
            photonView.RPC("ShowScoresRPC", PhotonTargets.Others, scores);
        }
    }

    public void HideScores(bool bRemote = false)
    {
        //don't show score if player is inactive
        if (!Active) return;

        if (txtScores != null)
        {
            objScores.Hide();
        }

        if (!bRemote)
        {
            photonView.RPC("HideScoresRPC", PhotonTargets.Others);
        }
    }

    /// <summary>
    /// Local: send the hand to the others and record daily-quest and social progress. Remote: show
    /// the text for animationStay seconds. Inactive avatars return before doing either.
    /// </summary>
    public void ShowFinalScores(string strFinalScores, bool bRemote = false)
    {
        //don't show score if player is inactive
        if (!Active) return;

        if (!bRemote)
        {
            photonView.RPC("ShowFinalScoresRPC", PhotonTargets.Others, strFinalScores);

            // Only the first matching hand name counts. In the Show and Show_AllIns games it
            // scores the show_ quest; in any other game type, the poker_ quest.
            if (strFinalScores.Contains("TwoPairs"))
            {
                if (GlobalVariables.gameType == GameType.Show ||
                    GlobalVariables.gameType == GameType.Show_AllIns)
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.show_two_pairs);
                }
                else
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.poker_two_pairs);
                }
            }
            else if (strFinalScores.Contains("FourOfAKind"))
            {
                if (GlobalVariables.gameType == GameType.Show ||
                    GlobalVariables.gameType == GameType.Show_AllIns)
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.show_four_of_a_kind);
                }
                else
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.poker_four_of_a_kind);
                }
            }
            else if (strFinalScores.Contains("Flush"))
            {
                if (GlobalVariables.gameType == GameType.Show ||
                    GlobalVariables.gameType == GameType.Show_AllIns)
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.show_flush);
                }
                else
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.poker_flush);
                }
            }
            else if (strFinalScores.Contains("FullHouse"))
            {
                if (GlobalVariables.gameType == GameType.Show ||
                    GlobalVariables.gameType == GameType.Show_AllIns)
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.show_full_house);
                }
                else
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.poker_full_house);
                }
            }
            else if (strFinalScores.Contains("Royal Straight"))
            {
                if (GlobalVariables.gameType == GameType.Show ||
                    GlobalVariables.gameType == GameType.Show_AllIns)
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.show_royal_straight);
                }
                else
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.poker_royal_straight);
                }
            }
            else if (strFinalScores.Contains("Straight"))
            {
                if (GlobalVariables.gameType == GameType.Show ||
                    GlobalVariables.gameType == GameType.Show_AllIns)
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.show_straight);
                }
                else
                {
                    DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.poker_straight);
                }
            }

            // Four of a kind, flush or full house also triggers a push to friends and a social
            // post. The message is built from a localised format that takes the user name and the
            // hand string.
            if (strFinalScores.Contains("FourOfAKind") ||
                strFinalScores.Contains("Flush") ||
                strFinalScores.Contains("FullHouse"))
            {
                string strPushMsg = string.Format(Localisation.instance.GetText("ID_PushShowWinGame"), GlobalVariables.User.name, strFinalScores);

                if (GlobalVariables.gameType == GameType.TexasPoker)
                {
                    strPushMsg = string.Format(Localisation.instance.GetText("ID_PushPokerWinGame"), GlobalVariables.User.name, strFinalScores);
                }

                PR_PushNotification.SendPushToFriends(strPushMsg);

                // Only GameType.Show posts under "Show". Show_AllIns, TexasPoker and every other
                // type post under "Poker".
                if (GlobalVariables.gameType == GameType.Show)
                {
                    PR_SocialPost.AddNewPost("Show", strPushMsg, "post");
                }
                else
                {
                    PR_SocialPost.AddNewPost("Poker", strPushMsg, "post");
                }
            }
        }
        else
        {
            // Only remote copies write the hand into txtFinalScores. The local path leaves that
            // widget untouched.
            txtFinalScores.SetText(strFinalScores);
            objFinalScores.ScaleAndHide(animationStay);           
        }
    }

    /// <summary>
    /// In ShanKoeMee, Auto is shown when there are at most two cards, the multiple is neither 3 nor
    /// 5 and the score is 8 or 9. A multiple of 2, 3 or 5 then shows its badge as well; for
    /// example, 2 cards with multiple 2 and score 9 show Auto and 2X. Blackjack does nothing.
    /// </summary>
    public void ShowDealerStatus(bool bRemote = false)
    {
        //don't show score if player is inactive
        if (!Active) return;

        switch (GlobalVariables.gameType)
        {
            case GameType.ShanKoeMee:
                int multiple = PhotonUtility.GetPlayerProperties<int>(myPlayer, PhotonEnums.Player.Multiple);
                int scores = PhotonUtility.GetPlayerProperties<int>(myPlayer, PhotonEnums.Player.Scores);
                int numCards = AvaterCardManager.instance.GetNumCards();

                if (numCards <= 2 &&
                    multiple != 5 && multiple != 3)
                {
                    if (scores == 8 || scores == 9)
                    {
                        DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.shan_koe_mee_auto);
                        ShowAuto(false);
                    }
                }

                switch (multiple)
                {
                    case 2:
                        Show2X(false);
                        DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.shan_koe_mee_2x);
                        break;
                    case 3:
                        Show3X(false);
                        DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.shan_koe_mee_3x);
                        break;
                    case 5:
                        Show5X(false);
                        DailyQuestManager.AddCompletionToDailyQuest(DailyQuestType.shan_koe_mee_5x);
                        break;
                }
                break;
            case GameType.Blackjack:
                break;
        }
    }

    /// <summary>
    /// Expects at least one entry. Only the first entry's user wins; every other active player sees
    /// a loss.
    /// </summary>
    public void CalculateWinLostShow(List<PokerHandComparer> winnersList)
    {
        if (myPlayer == null || !_bActive) return;

        string winnerUserID = winnersList[0].userID;

        if (myPlayer.UserId == winnerUserID)
        {
            ShowWon();
        }
        else
        {
            ShowLost();
        }
    }

    public void CalculateWinLostBuGyi(List<BuGyiHandComparer> winnersList)
    {
        if (myPlayer == null || !_bActive) return;

        string winnerUserID = winnersList[0].userID;

        if (myPlayer.UserId == winnerUserID)
        {
            ShowWon();
        }
        else
        {
            ShowLost();
        }
    }

    /// <summary>
    /// Any user in the list wins. The winner count comes from the whole list, so when it has more
    /// than one entry a listed user sees a draw instead of a win.
    /// </summary>
    public void CalculateWinLost(ArrayList winnerList)
    {
        if (myPlayer == null || !_bActive) return;

        int noOfWinners = winnerList.Count;

        List<string> shouldWinUserIDs = new List<string>();
        foreach (PhotonPlayer winner in winnerList)
        {
            if (winner != null)
            {
                shouldWinUserIDs.Add(winner.UserId);
            }
        }

        if (myPlayer != null && shouldWinUserIDs.Contains(myPlayer.UserId))
        {
            if (noOfWinners > 1)
            {
                ShowDraw();
            }
            else
            {
                ShowWon();
            }
        }
        else
        {
            ShowLost();
        }
    }

    /// <summary>
    /// Compares the Scores properties, and the dealer's own avatar is skipped. For example, player
    /// 19 against dealer 20 is a loss, and 20 against 20 is a draw.
    /// </summary>
    public void CalculateWinLostBlackJack(PhotonPlayer dealer)
    {
        if (myPlayer == null || dealer == null) return;

        //if player is a dealer, skip
        if (myPlayer.UserId == dealer.UserId) return;

        int dealerScores = PhotonUtility.GetPlayerProperties<int>(dealer, PhotonEnums.Player.Scores);
        int playerScores = PhotonUtility.GetPlayerProperties<int>(myPlayer, PhotonEnums.Player.Scores);

        if (playerScores > dealerScores)
        {
            ShowWon();
        }
        else if (playerScores < dealerScores)
        {
            ShowLost();
        }
        else
        {
            ShowDraw();
        }
    }

    /// <summary>
    /// AvaterCardManager decides the winner. Auto follows the same rule as ShowDealerStatus but
    /// only on a win, while the multiplier badge is shown whether the player won or lost.
    /// </summary>
    public void CalculateWinLostShanKoeMee(PhotonPlayer dealer)
    {
        if (myPlayer == null) return;

        //if player is a dealer, skip
        if (dealer.UserId == myPlayer.UserId) return;

        bool bPlayerWon = AvaterCardManager.instance.IsPlayerWonForShanKoeMee(dealer, myPlayer);        
        int multiple = PhotonUtility.GetPlayerProperties<int>(myPlayer, PhotonEnums.Player.Multiple);
        int scores = PhotonUtility.GetPlayerProperties<int>(myPlayer, PhotonEnums.Player.Scores);
        int numCards = AvaterCardManager.instance.GetNumCards();

        if (bPlayerWon)
        {
            if (numCards <= 2 &&
                multiple != 5 && multiple != 3)
            {
                if (scores == 8 || scores == 9)
                {
                    ShowAuto(false);
                }
            }

            ShowWon();
        }
        else
        {
            ShowLost();
        }

        switch (multiple)
        {
            case 2:
                Show2X(false);
                break;
            case 3:
                Show3X(false);
                break;
            case 5:
                Show5X(false);
                break;
        }
    }

    /// <summary>
    /// Both paths reveal the best cards on this avatar's card display. Only the local call sends
    /// the RPC.
    /// </summary>
    public void ShowBuuGyiBestCards(bool bRemote = false)
    {
        if (!bRemote) //local
        {
            avaterCard.ShowBestCards();
            photonView.RPC("ShowBuuGyiBestCardRPC", PhotonTargets.Others);
        }
        else //remote
        {
            avaterCard.ShowBestCards();
        }
    }

    /// <summary>
    /// The emoji type travels as an int and is cast back to Emoji on the remote side.
    /// </summary>
    public void ShowEmoji(int type, bool bRemote = false)
    {
        if (!bRemote) //local
        {
            Box_MyAvater.instance.ShowEmoji(type);
            photonView.RPC("ShowEmojiRPC", PhotonTargets.Others, type);
        }
        else //remote
        {
            objEmoji.Play((Emoji)type);
        }        
    }

    /// <summary>
    /// The sender's client shows nothing here and only sends the RPC. Remote copies show a 2 s
    /// bubble containing either the text or, when sticker_url is not empty, the sticker image with
    /// the text cleared.
    /// </summary>
    public void ShowChatMessage(string message, string sticker_id = "", string sticker_url = "", bool bRemote = false)
    {
        if (!bRemote) //local
        {
            photonView.RPC("ShowChatMessageRPC", PhotonTargets.Others, message, sticker_id, sticker_url);
        }
        else //remote
        {
            objMyTurn.gameObject.SetActive(true);
            objMyTurn.ScaleAndHide(animationStay / 2);

            if (string.IsNullOrEmpty(sticker_url))
            {
                txtChat.SetText(message);

                objBackMyTurn.SetActive(true);
                imgSticker.gameObject.SetActive(false);
            }
            else
            {
                txtChat.SetText(string.Empty);

                objBackMyTurn.SetActive(false);
                imgSticker.gameObject.SetActive(true);

                // The placeholder fills the sticker image until LoadImage finishes with the URL.
                imgSticker.AssignDefault(placeholderSticker);
                imgSticker.LoadImage(sticker_url);                
            }

        }
    }

    /// <summary>
    /// Same local/remote pattern as ShowFold. Won and lost overlays stay 4 s, draw and multiplier
    /// overlays 5 s, and Auto 10 s.
    /// </summary>
    public void ShowWon(bool bRemote = false)
    {
        if (!bRemote) //local
        {
            Box_MyAvater.instance.ShowWon();
            photonView.RPC("ShowWonRPC", PhotonTargets.Others);
        }
        else //remote
        {
            objWon.ScaleAndHide(animationStay);
        }
    }

    public void ShowLost(bool bRemote = false)
    {
        if (!bRemote) //local
        {
            Box_MyAvater.instance.ShowLost();
            photonView.RPC("ShowLostRPC", PhotonTargets.Others);
        }
        else //remote
        {
            objLost.ScaleAndHide(animationStay);
        }
    }

    public void ShowDraw(bool bRemote = false)
    {
        if (!bRemote) //local
        {
            Box_MyAvater.instance.ShowDraw();
            photonView.RPC("ShowDrawRPC", PhotonTargets.Others);
        }
        else //remote
        {
            objDraw.ScaleAndHide(animationStay + 1);
        }
    }

    public void Show2X(bool bRemote = false)
    {
        if (!bRemote) //local
        {
            Box_MyAvater.instance.Show2X();
            photonView.RPC("Show2XRPC", PhotonTargets.Others);
        }
        else //remote
        {
            obj2X.ScaleAndHide(animationStay + 1);
        }
    }

    public void Show3X(bool bRemote = false)
    {
        if (!bRemote) //local
        {
            Box_MyAvater.instance.Show3X();
            photonView.RPC("Show3XRPC", PhotonTargets.Others);
        }
        else //remote
        {
            obj3X.ScaleAndHide(animationStay + 1);
        }
    }

    public void Show5X(bool bRemote = false)
    {
        if (!bRemote) //local
        {
            Box_MyAvater.instance.Show5X();
            photonView.RPC("Show5XRPC", PhotonTargets.Others);
        }
        else //remote
        {
            obj5X.ScaleAndHide(animationStay + 1);
        }
    }

    public void ShowAuto(bool bRemote = false)
    {
        if (!bRemote) //local
        {
            Debug.Log("Showing Auto");

            Box_MyAvater.instance.ShowAuto();
            photonView.RPC("ShowAutoRPC", PhotonTargets.Others);
        }
        else //remote
        {
            objAuto.ScaleAndHide(animationStay + 6);
        }
    }

    public void ShowBetMoney(int money, bool bRemote = false)
    {
        // Writes the field directly, so neither BetMoneyChanged nor BetMoneyChangedRPC fires. The
        // amount reaches the other clients through ShowBetMoneyRPC.
        _betmoney = money;

        // The owner's copy shows the bet in Box_MyAvater, and every other copy shows it on the
        // avatar in short currency form.
        if (photonView.isMine)
        {
            Box_MyAvater.instance.SetBetMoney(money);
        }
        else
        {
            objBetMoney.Show();
            txtBetMoney.SetText(MyUtility.toShortCurrency(money));
        }

        if (!bRemote) //local
        {
            photonView.RPC("ShowBetMoneyRPC", PhotonTargets.Others, money);
        }
    }

    public void HideBetMoney(bool bRemote = false)
    {
        if (photonView.isMine)
        {
            Box_MyAvater.instance.HideBetMoney();
        }
        else
        {
            objBetMoney.Hide();
        }

        if (!bRemote) //local
        {
            photonView.RPC("HideBetMoneyRPC", PhotonTargets.Others);
        }
    }

    /// <summary>
    /// Runs on every client, the sender included, because onAvaterClicked sends it to All.
    /// </summary>
    [PunRPC]
    protected void SendGiftRPC(Vector3 startPos, Vector3 endPos, string strGiftInfo)
    {
        ChipsManager.instance.CreateGift(startPos, endPos, strGiftInfo);
    }

    /// <summary>
    /// Rebuilds the avatar from the player's custom properties. VIP, role and scores are written to
    /// their fields without events. Active goes through its setter, which raises ActiveChanged and
    /// sends ActiveChangedRPC.
    /// </summary>
    [PunRPC]
    protected virtual void UpdatePlayerInfoRPC(PhotonPlayer player)
    {
        myPlayer = player;

        if (photonView.isMine)
        {
            UpdateMyPlayerInfo();
        }

        _bVIP = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.VIP);        
        int levelIndex = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.LevelIndex);
        _role = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.Role);
        Active = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
        _scores = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.Scores);

        levelIndex = Mathf.Clamp(levelIndex, 0, IconManager.instance.Badges.Length);
        // The avatar is seated only when the slot index falls inside spawnPoints. It is reparented
        // with local position zero, and its gift target becomes that seat; with -1 or a larger
        // index it stays where it was.
        int slotIndex = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.SlotIndex);
        this.slotIndex = slotIndex;        
        if (slotIndex >= 0 && slotIndex < PhotonNetworkManager.instance.spawnPoints.Count())
        {
            Transform spawnPoint = PhotonNetworkManager.instance.spawnPoints[slotIndex];
            transform.SetParent(spawnPoint, false);
            transform.localPosition = new Vector3(0, 0, 0);
            parentTransform = spawnPoint.GetComponent<RectTransform>();
        }

        if (_bVIP)
        {
            vipBadge.Show();
        }
        else
        {
            vipBadge.Hide();
        }

        string badgeUrl = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.BadgeURL);

        // A non-empty badge URL activates the badge and loads it over the placeholder. An empty
        // one assigns only the placeholder and leaves the badge's active state as it was.
        if (badgeUrl != string.Empty)
        {
            imgBadge.gameObject.SetActive(true);
            imgBadge.AssignDefault(placeholderBadge);
            imgBadge.LoadImage(badgeUrl);
        }
        else
        {
            imgBadge.AssignDefault(placeholderBadge);
        }

        if (objScores != null)
        {
            // The score box is hidden in Blackjack and ShanKoeMee and shown in every other game.
            if (GlobalVariables.gameType == GameType.Blackjack ||
                GlobalVariables.gameType == GameType.ShanKoeMee)
            {
                objScores.Hide();
            }
            else
            {
                objScores.Show();
            }
        }

        imgIcon.AssignDefault(iconAvater);

        string facebookID = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.FacebookID);
        string strProfileIconURL = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.ProfileIconURL);

        // A profile icon URL is preferred, then the Facebook id (loaded with the flag set). With
        // neither, the default icon assigned above stays.
        if (strProfileIconURL != string.Empty)
        {
            imgIcon.LoadImage(strProfileIconURL);
        }
        else if (facebookID != string.Empty)
        {
            imgIcon.LoadImage(facebookID, true);
        }
    }

    [PunRPC]
    protected virtual void RequestPlayerInfoRPC()
    {        
        // Only the owner's copy answers the request; every other copy ignores it.
        if (photonView.isMine)
        {
            UpdatePlayerInfo();
        }
    }

    /// <summary>
    /// Each *ChangedRPC handler stores the value and refreshes its widget, without events and
    /// without sending anything further.
    /// </summary>
    [PunRPC]
    protected void NameChangedRPC(string val)
    {
        _playerName = val;        

        if (txtName != null)
        {
            txtName.SetText(_playerName);
        }
    }

    [PunRPC]
    protected void PictureURLChangedRPC(string val)
    {
        _picture_url = val;

        imgIcon.LoadImage(_picture_url);
    }

    [PunRPC]
    protected void ScoresChangedRPC(int val)
    {
        _scores = val;

        if (txtScores != null)
        {
            txtScores.SetText(_scores.ToString());
        }
    }

    [PunRPC]
    protected void MoneyChangedRPC(long val)
    {
        _money = val;

        txtMoney.SetText(MyUtility.toShortCurrency(_money));
    }

    [PunRPC]
    protected void BetMoneyChangedRPC(long val)
    {
        _betmoney = val;

        txtBetMoney.SetText(_betmoney.ToString());
    }

    [PunRPC]
    protected void FinalScoresChangedRPC(string val)
    {
        _strFinalScores = val;

        txtFinalScores.SetText(_strFinalScores);
    }

    [PunRPC]
    protected void ChatMessageChangedRPC(string val)
    {
        _strChatMessage = val;

        txtChat.SetText(val);
    }

    [PunRPC]
    protected void FoldConditionChangedRPC(bool val)
    {
        // Only the flag is stored here. The fold marker is updated by ShowFoldRPC/HideFoldRPC.
        _bFolded = val;
    }

    [PunRPC]
    protected void ActiveChangedRPC(bool val)
    {
        _bActive = val;

        ApplyActive();
    }

    [PunRPC]
    protected void DealerChangedRPC(bool val)
    {
        _bDealer = val;

        ApplyDealer();
    }

    [PunRPC]
    protected void OnCardAddedRPC(int cardIndex, string strCardType)
    {
        // Only the index is checked here, with no duplicate test, and _curCardIndex is left
        // unchanged.
        if (cardIndex < 0 || cardIndex >= _strCardTypes.Length) return;

        _strCardTypes[cardIndex] = strCardType;
    }

    [PunRPC]
    protected void StartTimerRPC()
    {
        // Each of these wrappers calls the public method with bRemote true, so the remote branch
        // runs and nothing is sent back out.
        StartTimer(true);
    }

    [PunRPC]
    protected void PlaceBetRPC()
    {
        PlaceBet(true);
    }

    [PunRPC]
    protected void StopTimerRPC()
    {
        StopTimer(true);
    }

    [PunRPC]
    protected void ShowFoldRPC()
    {
        ShowFold(true);
    }

    [PunRPC]
    protected void HideFoldRPC()
    {
        HideFold(true);
    }

    [PunRPC]
    protected void ShowScoresRPC(int scores)
    {
        ShowScores(scores, true);
    }

    [PunRPC]
    protected void HideScoresRPC()
    {
        HideScores(true);
    }

    [PunRPC]
    protected void ShowFinalScoresRPC(string scores)
    {
        ShowFinalScores(scores, true);
    }

    [PunRPC]
    protected void ShowDealerStatusRPC()
    {
        ShowDealerStatus(true);
    }

    [PunRPC]
    protected void ShowBuuGyiBestCardRPC()
    {
        ShowBuuGyiBestCards(true);
    }

    [PunRPC]
    protected void ShowEmojiRPC(int type)
    {
        ShowEmoji(type, true);
    }

    [PunRPC]
    protected void ShowChatMessageRPC(string message, string sticker_id = "", string sticker_url = "")
    {
        // The defaults let a message without a sticker pass empty strings, which makes the remote
        // side show text.
        ShowChatMessage(message, sticker_id, sticker_url, true);
    }

    [PunRPC]
    protected void ShowWonRPC()
    {
        ShowWon(true);
    }

    [PunRPC]
    protected void ShowLostRPC()
    {
        ShowLost(true);
    }

    [PunRPC]
    protected void ShowDrawRPC()
    {
        ShowDraw(true);
    }

    [PunRPC]
    protected void Show2XRPC()
    {
        Show2X(true);
    }

    [PunRPC]
    protected void Show3XRPC()
    {
        Show3X(true);
    }

    [PunRPC]
    protected void Show5XRPC()
    {
        Show5X(true);
    }

    [PunRPC]
    protected void ShowAutoRPC()
    {
        ShowAuto(true);
    }

    [PunRPC]
    protected void ShowBetMoneyRPC(int money)
    {
        ShowBetMoney(money, true);
    }

    [PunRPC]
    protected void HideBetMoneyRPC()
    {
        HideBetMoney(true);
    }
}
