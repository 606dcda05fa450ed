/*
 * A pooled stake button for picking a table. Initialise takes the object that receives the choice
 * and fills in the minimum bet, the credit note, the experience progress and the lock state, and
 * it enables play only when the player's level reaches levelRequired. Started wires the three
 * buttons and starts a player-count refresh, and the Messenger listener stays registered only
 * while the object is enabled. onPlay checks VIP status, then checks credits against MinBet times
 * NumberOfHands, and on success writes the chosen stake and environment into GlobalVariables
 * before messaging root.
 */
using UnityEngine;

public	class	BetAmountButton : PoolObject
{
    public int betAmount;
    public int index;

    public UI_Button btnPlay;
    public UI_Button btnPrivateRoom;
    public UI_Button btnPlayWithFriends;

    public GameObject vip;

    public bool     bVIPRequired;

    public Sprite[] icons;

    public FontSelector     txtNote;
    public FontSelector     txtMinimumBet;
    public FontSelector     txtPlayers;
    public FontSelector     txtPoints;

    public  EnvironmentType environmentType;

    public int  levelRequired;



    public  GameObject      objLocked;

    public  UI_ProgressBar  progressBar;

    private BetAmountItem   rootItem;

    private GameObject      root;

    /// <summary>
    /// True when the player's level opens this stake: it enables play and hides objLocked.
    /// </summary>
    private bool            bUnlocked;

    /// <summary>
    /// The number of hands the player must be able to afford. Initialise resets it to 3 and raises
    /// it to 15 for Show, Texas Poker and Show all-in, so the credits needed are MinBet times this
    /// value.
    /// </summary>
    private int             NumberOfHands = 3;


    protected override void Started()
    {
        btnPlay.AddEventListener(gameObject, "onPlay", "onSelectionChanged");

        btnPrivateRoom.AddEventListener(gameObject, "onPrivateRoom", "onSelectionChanged");
        btnPlayWithFriends.AddEventListener(gameObject, "onPlayWithFriends", "onSelectionChanged");

        // A delay of zero and a period of five seconds, so the count is shown at once and then
        // refreshed every five seconds.
        InvokeRepeating("UpdatePlayerCount", 0, 5);

    }
    void    UpdatePlayerCount()
    {
        txtPlayers.SetText(PhotonRoomInfoManager.Instance.GetPlayersCount(GlobalVariables.gameType, environmentType).ToString());
    }

    void    OnEnable()
    {
        Messenger<int>.AddListener("DifficultyChanged", DifficultyChanged);
    }

    void    OnDisable()
    {
        Messenger<int>.RemoveListener("DifficultyChanged", DifficultyChanged);
    }

    void    DifficultyChanged( int difficultyIndex)
    {
        // The broadcast carries a difficulty index, and only the button whose index matches it
        // re-shows its lock and VIP marks.
        if (this.index == difficultyIndex)    
        {
            CheckLock();
        }
    }

    void CheckLock()
    {
        // This uses bUnlocked as Initialise last set it, so CheckLock is meaningful only after
        // Initialise has run.
        objLocked.SetActive(!bUnlocked);
        vip.SetActive(bVIPRequired);
        vip.GetComponent<ItemAnimator>().ShowAnimations();
    }

    public  void    Initialise( GameObject root)
    {
        this.root = root;
        AldaRex.PR_Player me = GlobalVariables.Player;

        int levelIndex = me.GetLevelIndex();


         // The level passed is levelRequired - 1, so a stake gated at level 5 asks for the figure
         // of level 4. The text then reads current exp over that figure.
         int expNeeded = me.ExpToNextLevel(this.levelRequired - 1);  //  exp - to level needed
        this.txtPoints.SetText(string.Format("{0}/{1}", (int)me.exp, expNeeded));

        // Exp is cast to float before the division so the ratio keeps its fraction: 300 of 1200
        // gives 0.25, where integer division would give 0.
        float amount = (float)me.exp / expNeeded;
        progressBar.SetAmount(amount);

        NumberOfHands = 3;

        // A levelRequired of 0 means the stake has no level gate.
        if (levelRequired == 0 || levelIndex >= levelRequired )
            bUnlocked = true;
        else
            bUnlocked = false;

        //  calculate per hand bet
        if (GlobalVariables.gameType == GameType.Show || 
            GlobalVariables.gameType == GameType.TexasPoker || 
            GlobalVariables.gameType == GameType.Show_AllIns)
        {
            NumberOfHands = 15;
        }

        // The same rule as onPlay's, so the shown note and the credit check agree.
        int minBet = MinBet();

        // Worked example: a stake of 100 at a game outside the three named types gives a minBet of
        // 500, which at 3 hands shows 1500. At Show the same stake shows 100 × 15 = 1500.
        string text = string.Format(Localisation.Instance.GetText("ID_NoteCredits"), minBet * NumberOfHands);

        this.txtMinimumBet.SetText(minBet.ToString());
        this.txtNote.SetText(text);

        vip.SetActive( bVIPRequired );
        objLocked.SetActive(!bUnlocked);
        btnPlay.SetInteractable(bUnlocked);

        UpdatePlayerCount();

    }


    /// <summary>
    /// A table's minimum bet for this stake: the stake at Show, Texas Poker and Show all-in, five times
    /// the stake at the banker games.
    /// </summary>
    int     MinBet()
    {
        int minBet = betAmount;
        if (GlobalVariables.gameType != GameType.Show && 
            GlobalVariables.gameType != GameType.TexasPoker && 
            GlobalVariables.gameType != GameType.Show_AllIns)
        {
            // Any game type other than the three checked above takes five times the stake, so a
            // stake of 20 becomes 100.
            minBet = betAmount * 5;
        }
        return minBet;
    }

    void    onPlay()
    {
        int minBet = MinBet();

        // The VIP check runs before the credit check, so a non-VIP player sees only the VIP
        // message, whatever their credits.
        if (bVIPRequired == true && GlobalVariables.Player.isVIP() == false)
        {
            UI_MessageBox.Instance.Show(gameObject, "ID_Warning", "ID_VIPRequredMessage", MessageBoxType.OK_CANCEL, 3, true);
            return;
        }

        // The comparison is strict, so credits exactly equal to minBet × NumberOfHands are enough
        // to play.
        if (minBet * NumberOfHands > GlobalVariables.Player.credits)
        {
            string text = string.Format(Localisation.Instance.GetText("ID_NoteCredits"), minBet * NumberOfHands);

            UI_MessageBox.Instance.Show(gameObject, Localisation.Instance.GetText("ID_Warning"), text, MessageBoxType.OK_CANCEL, 3);
        }
        else
        {
            // Both globals are written before root is messaged, so the receiver can read the
            // chosen stake and environment.
            GlobalVariables.MinBetAmount = minBet;
            GlobalVariables.environment = this.environmentType;

            // A private environment sends PrivateRoomChosen with no argument; every other
            // environment passes its type with BetAmountChosen.
            if (this.environmentType == EnvironmentType.Private)
            {
                if (root != null)
                    this.root.SendMessage("PrivateRoomChosen");
            }
            else
            {
                if (root != null)
                    this.root.SendMessage("BetAmountChosen", this.environmentType);
            }
        }
    }

    void    onPrivateRoom()
    {
        // Unlike onPlay and onPlayWithFriends, this sets no globals and runs no VIP or credit
        // check before messaging root.
        if (root != null)
            this.root.SendMessage("PrivateRoomChosen");
    }

    void    onPlayWithFriends()
    {
        // the friends' table takes this stake's minimum bet, as onPlay's table does
        GlobalVariables.MinBetAmount = MinBet();

        if (root != null)
            this.root.SendMessage("PlayWithFriendsChosen");
    }

    void onMessageBoxOKClicked(int buttonIndex)
    {
        // Button index 2 opens the store and index 3 opens the special box; any other index does
        // nothing.
        if (buttonIndex == 2)
        {
            Box_BottomBar.Instance.GoToStore(ShopItemType.None);
        }
        else if (buttonIndex == 3)
        {
            Box_Special.Instance.Show();
        }
    }

}
