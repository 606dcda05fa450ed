/*
 * Runs the betting table of a roulette round: the player picks a chip value, taps bet spots to
 * place one chip on each, and then clears the table or spins. Each bet takes the chip's value from
 * the player's local credits at once and records the chip and its bet button in two parallel
 * lists, while a hashtable keyed by button ID keeps a spot from taking a second chip. Spinning
 * reports the stake as a negative credit change and hides the HUD. When CalculateWinLost is
 * called, it pays out through ShowWinLost, which destroys the chips, clears all three collections
 * and shows the table again.
 */
using AldaRex;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RouletteHUDMenu : Menu
{
    public RectTransform TableLayout;

    public UI_ToggleButton btnChip10;
    public UI_ToggleButton btnChip30;
    public UI_ToggleButton btnChip50;
    public UI_ToggleButton btnChip100;
    public UI_ToggleButton btnChip200;
    public UI_Button btnClear;
    public UI_Button btnSpin;
    public ItemAnimator[] itemAnimators;
    
    /// <summary>
    /// The value debited and placed by the next bet click; the chip buttons set it to 10, 30, 50,
    /// 100 or 200.
    /// </summary>
    private int curChip = 10;       // initial value for the current chip
    private int totalBet;           // total betted chips
    private ChipType curChipType;   // current chip type
    /// <summary>
    /// Entry i pairs with entry i of betButtonsList, and CalculateWinLost depends on that pairing,
    /// so every add, remove and clear must touch both lists.
    /// </summary>
    private List<Chip> chipList = new List<Chip>();
    private List<RouletteBetButton> betButtonsList = new List<RouletteBetButton>();
    /// <summary>
    /// Maps a bet button's ButtonID to true while a chip sits on it, so each spot holds at most one
    /// chip per round.
    /// </summary>
    private Hashtable bBetIndexes = new Hashtable();

    private static RouletteHUDMenu s_Instance = null;
    /// <summary>
    /// Searches the scene on first use and caches the result; if nothing is found it logs and
    /// returns null, and the next call searches again.
    /// </summary>
    public static RouletteHUDMenu instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(RouletteHUDMenu)) as RouletteHUDMenu;
                if (s_Instance == null) {
                    Debug.Log ("Could not locate an RouletteHUDMenu object. \n You have to have exactly one RouletteHUDMenu in the scene.");
                }
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit() {
        s_Instance = null;
    }

    protected override void Started()
    {
        base.Started();

        btnChip10.AddEventListener(gameObject, "onChip10");
        btnChip30.AddEventListener(gameObject, "onChip30");
        btnChip50.AddEventListener(gameObject, "onChip50");
        btnChip100.AddEventListener(gameObject, "onChip100");
        btnChip200.AddEventListener(gameObject, "onChip200");
        btnClear.AddEventListener (gameObject, "onClear", "onSelectionChanged");
        btnSpin.AddEventListener(gameObject, "onSpin", "onSelectionChanged");
        AssignNumbers ();
    }

    

    /// <summary>
    /// Builds the three column lists, each 12 numbers stepping by 3: the first holds 3, 6 … 36, the
    /// second 2, 5 … 35 and the third 1, 4 … 34; then it adds the fixed red and black sets.
    /// Example: the second loop starts at 2 and its twelfth value is 2 + 11 × 3 = 35.
    /// </summary>
    void AssignNumbers () {
        int counter = 3;
        for (int i = 0; i < 12; i++) {
            GlobalVariables.twoToOne01.Add (counter);
            counter = counter + 3;
        }

        counter = 2;
        for (int i = 0; i < 12; i++) {
            GlobalVariables.twoToOne02.Add (counter);
            counter = counter + 3;
        }

        counter = 1;
        for (int i = 0; i < 12; i++) {
            GlobalVariables.twoToOne03.Add (counter);
            counter = counter + 3;
        }

        int[] redTemp = { 1, 3, 5, 7, 9, 12, 14, 16, 18, 19, 21, 23, 25, 27, 30, 32, 34, 36 };
        foreach (int i in redTemp)
            GlobalVariables.redNumbers.Add (i);

        int[] blackTemp = { 2, 4, 6, 8, 10, 11, 13, 15, 17, 20, 22, 24, 26, 28, 29, 31, 33, 35 };
        foreach (int i in blackTemp)
            GlobalVariables.blackNumbers.Add (i);

    }


    /// <summary>
    /// Only plays the show animations; bet state and bActive are left untouched.
    /// </summary>
    public override void Show()
    {
        foreach(ItemAnimator anim in itemAnimators)
        {
            anim.ShowAnimations();
        }
    }


    void SetActive()
    {
        bActive = true;

    }

    public override void Hide()
    {
        foreach(ItemAnimator anim in itemAnimators)
        {
            anim.HideAnimations();
        }
    }

    // back: the pause box, whose quit goes back to the menu
    protected override void onBack()
    {
        Box_Pause.instance.Show();
    }
    
    #region Events
    protected override void	OnScriptEnable() 
    {
        base.OnScriptEnable();
        // Bet spots broadcast their clicks through Messenger, so clicks reach onBetClicked only
        // while this script is enabled.
        Messenger<RouletteBetButton>.AddListener("onBetClicked", onBetClicked);
        PR_Events.onPlayerRefresh += onPlayerRefresh;
    }
    
    protected override void	OnScriptDisable() 
    {
        base.OnScriptDisable();
        Messenger<RouletteBetButton>.RemoveListener("onBetClicked", onBetClicked);
        PR_Events.onPlayerRefresh -= onPlayerRefresh;
    }
    
    void    onPlayerRefresh(bool val) 
    {
    }
    #endregion



    public void CalculateWinLost()
    {
        // winning is the sum of each chip value times its button's GetPayout for the ball's
        // number, held as a long so large products do not wrap an int. If GetPayout gives 0 for a
        // spot, that chip adds nothing to winning, but its value still counts in totalBet.
        long winning = 0;
        totalBet = 0;
        int num = RouletteBall.instance.num;

        // chipList and betButtonsList go together: the chip placed on each bet
        for (int i = 0; i < chipList.Count; i++)
        {
            totalBet += chipList[i].chipValue;
            winning += (long)chipList[i].chipValue * betButtonsList[i].GetPayout(num);
        }
        Debug.Log(string.Format("Roulette: {0} on {1} bets, the ball on {2} pays {3}", totalBet, chipList.Count, num, winning));

        StartCoroutine(ShowWinLost(winning, totalBet));
    }

    /// <summary>
    /// Waits half a second. On a win it takes GlobalVariables.commision times winning as the cut,
    /// credits the rest through AddCredits and locally, and shows the winner box; otherwise it
    /// shows the loser box. Example: winning 1000 with commision 0.1 gives a cut of 100, so 900 is
    /// credited.
    /// </summary>
    IEnumerator ShowWinLost(long winning, long totalBet)
    {
        yield return new WaitForSeconds(0.5f);
        PR_Player player = GlobalVariables.Player;

        if (winning > 0)
        {
            float finalCredit = winning * GlobalVariables.commision;

            // This is set before the VIP check, so finalCommision keeps the computed cut even when
            // a VIP player pays none.
            GlobalVariables.finalCommision = (int)finalCredit;
            if (player.isVIP()){
                finalCredit = 0.0f;
            }

            PR_PlayerBase.AddCredits((winning - (long)finalCredit), "roulette_won", "roulette", callbackGems);

            Box_RouletteWinner.instance.Show(winning);

            // the chips left the credits when they were placed
            player.credits += (winning - (long)finalCredit);

        }
        else
        {
            Box_RouletteLoser.instance.Show();
        }

        // The updated player is saved and listeners are refreshed before the table is reset.
        PR_Profile.Player = player.toJson();
        PR_Events.FirePlayerRefreshEvent(true);
        // the next round starts from an empty table: the chips of this spin were paid
        foreach (Chip chip in chipList)
            chip.DestroyChip();
        bBetIndexes.Clear();
        chipList.Clear();
        betButtonsList.Clear();
        RouletteCameraManager.instance.ShowTable();
        Show();
    }

    /// <summary>
    /// Handles the server reply to the payout's AddCredits. On HTTP OK it re-saves the local player
    /// and fires a refresh; on a network error or any other status it shows the error text in a
    /// message box. The result is always 0.
    /// </summary>
    int callbackGems(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            BusyIndicatorBox.instance.Hide();

            int statusCode = -1;
            Hashtable json = PR_Resource.LoadData(www.text, out statusCode);
            if (statusCode == PR_Resource.HTTP_OK)
            {
                // the answer is the player with his credits
                PR_Player player = GlobalVariables.Player;

                PR_Profile.Player = player.toJson();
                PR_Events.FirePlayerRefreshEvent(true);
            }
            else
            {
                UI_MessageBox.instance.Show(null, "Error", www.text, MessageBoxType.OK);
            }
        }
        else
        {
            UI_MessageBox.instance.Show(null, "Error", www.error, MessageBoxType.OK);
        }

        return 0;
    }

    void onClear()
    {
        // Returns the sum of every placed chip to local credits, because each chip's value was
        // debited when it was placed, and then empties the table. Example: chips of 10 and 50 give
        // back 60.
        long creditTobeRefunded = 0;
        foreach (Chip chip in chipList)
        {
            creditTobeRefunded += chip.chipValue;
            chip.DestroyChip();
        }

        PR_Player player = GlobalVariables.Player;
        player.credits += creditTobeRefunded;
        PR_Profile.Player = player.toJson();
        PR_Events.FirePlayerRefreshEvent(true);

        bBetIndexes.Clear();
        chipList.Clear();
        betButtonsList.Clear();
    }

    void onSpin()
    {
        // A spin needs at least one chip; otherwise a warning box opens and nothing is charged.
        if (chipList.Count <= 0)
        {
            UI_MessageBox.instance.Show(gameObject, "Warning!", "You need to place at least one bet to spin the roulette wheel", MessageBoxType.OK);
        }
        else
        {
            long betAmount = 0;
            foreach (Chip chip in chipList)
                betAmount += chip.chipValue;
            int credits = (int)GlobalVariables.Player.credits;
            
            if (credits < 0)
            {
                // Code 3 from this box sends the player to the coin store through
                // onMessageBoxOKClicked.
                UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_NotEnoughCredits", MessageBoxType.OK_CANCEL, 3, true);
            }
            else
            {
                // Reports the whole stake to the server as one negative credit change with no
                // callback; the local credits were already lowered chip by chip in onBetClicked.
                AldaRex.PR_PlayerBase.AddCredits(-(betAmount), "roulette_bet", "roulette", null);
                Hide();
                SoundManager.instance.PlaySFX(SFXType.SFX_RouletteWheel, Vector3.zero);
                RouletteWheel.instance.Spin();
            }

        }
        
    }

    public void AddChip(Chip chip)
    {
        chipList.Add(chip);
    }

    /// <summary>
    /// Frees the button's spot in bBetIndexes and removes the chip and the button from the paired
    /// lists by value; it neither destroys the chip nor refunds its value.
    /// </summary>
    public void RemoveChip(Chip chip, RouletteBetButton betButton)
    {
        RouletteBetType betType = betButton.betTypes[0];

        bBetIndexes[betButton.ButtonID] = false;

        SoundManager.instance.PlaySFX(SFXType.SFX_Click, Vector3.zero);
        chipList.Remove(chip);
        betButtonsList.Remove(betButton);
    }

    #region Bet buttons Events
    void onBetClicked(RouletteBetButton betButton)
    {

        // Clicks are ignored while the wheel is turning.
        if (RouletteWheel.instance.bSpinning == true)
            return;

        RouletteBetType betType = betButton.betTypes[0];

        // A spot already marked in bBetIndexes ignores further clicks, so each button takes one
        // chip per round, at the chip value chosen when it was placed.
        if (!PR_Utility.ParseBool(bBetIndexes, betButton.ButtonID))
        {
            // The chip's value leaves local credits here, before any server call; on a shortage,
            // code 1 from the box sends the player to the gem store.
            if (GlobalVariables.Player.credits >= curChip)
            {
                PR_Player player = GlobalVariables.Player;
                player.credits -= curChip;

                PR_Profile.Player = GlobalVariables.Player.toJson();
                PR_Events.FirePlayerRefreshEvent(true);

                Chip chip = SpawnManager.instance.SpawnChip(Vector3.zero);
                chip.chipValue = curChip;
                chip.transform.SetParent(TableLayout, false);
                // finalPos is the button's anchored spot inside TableLayout; passing false to
                // SetParent keeps the chip's local layout values rather than its world position.
                chip.rectTransform.anchoredPosition3D = betButton.finalPos;
                SoundManager.instance.PlaySFX(SFXType.SFX_RouletteChipAdded, Vector3.zero);

                betButtonsList.Add(betButton);
                AddChip(chip);
                bBetIndexes[betButton.ButtonID] = true;

            }
            else
            {
                SoundManager.instance.PlaySFX(SFXType.SFX_PopupOpen, Vector3.zero);
                UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_NotEnoughCredits", MessageBoxType.OK_CANCEL, 1, true);
            }
        }
    }

    void onChip10()
    {
        curChip = 10;
    }

    void onChip30()
    {
        curChip = 30;
    }

    void onChip50()
    {
        curChip = 50;
    }

    void onChip100()
    {
        curChip = 100;
    }

    void onChip200()
    {
        curChip = 200;
    }

    /// <summary>
    /// The codes match the Show calls: 1 from a failed bet opens the gem store, 3 from onSpin opens
    /// the coin store, and any other code does nothing.
    /// </summary>
    void onMessageBoxOKClicked(int returnedCode)
    {
        if (returnedCode == 1)
        {
            Box_BottomBar.instance.GoToStore(ShopItemType.Gems);
        }
        else if (returnedCode == 3)
        {
            Box_BottomBar.instance.GoToStore(ShopItemType.Coins);
        }
    }

    #endregion
}
