/*
 * Collects settings for a private room and asks RoomInfoManager to create it. The toggles set the
 * global game type, the slider picks a bank size, and the create button first requires a balance
 * of twenty times the minimum. While enabled, the box listens for Photon created-room and
 * joined-room events. Either event, while the box is open, hides the busy indicator and returns to
 * the private rooms menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Box_CreateNewPrivateRoom : HUDBox
{
    #region singleton
    public static Box_CreateNewPrivateRoom instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_CreateNewPrivateRoom)) as Box_CreateNewPrivateRoom;

                if (s_Instance == null)
                {
                    Debug.Log("Could not locate an MenuManager object. \n " +
                      "You have to have exactly one MenuManager in the scene.");
                }
            }

            return s_Instance;
        }
    }
    private void OnApplicationQuit()
    {
        s_Instance = null;
    }
    private static Box_CreateNewPrivateRoom s_Instance = null;
    #endregion

    public UI_ToggleButton toggleTexasPoker;
    public UI_ToggleButton toggleTwentyOne;
    public UI_ToggleButton toggleBuGyi;
    public UI_ToggleButton toggleKoeMee;

    public UI_Button btnCreateRoom;

    public FontSelector txtBankAmount;
    public FontSelector txtMaxBetAmount;

    public UI_Slider sliderBankAmount;
    public UI_Slider sliderMaxBetAmount;

    public InputField inputFieldPassword;

    bool bGem;

    protected override void Started()
    {
        base.Started();

        toggleTexasPoker.AddEventListener(gameObject, "onToggleTexasPoker");
        toggleTwentyOne.AddEventListener(gameObject, "onToggleTwentyOne");
        toggleBuGyi.AddEventListener(gameObject, "onToggleBuGyi");
        toggleKoeMee.AddEventListener(gameObject, "onToggleKoeMee");

        btnCreateRoom.AddEventListener(gameObject, "onCreateRoom", "onSelectionChanged");
        
        sliderBankAmount.AddEventListener(gameObject, "onBankAmountChanged");
    }
    protected override void OnScriptEnable()
    {
        // Both events go to the same handler, and OnScriptDisable removes exactly these
        // subscriptions.
        AldaRex.Photon_Events.onCreatedRoom += onCreatedRoom;
        AldaRex.Photon_Events.onJoinedRoom += onCreatedRoom;
    }
    protected override void OnScriptDisable()
    {
        AldaRex.Photon_Events.onCreatedRoom -= onCreatedRoom;
        AldaRex.Photon_Events.onJoinedRoom -= onCreatedRoom;
    }
    public void JoinRoom(string roomName)
    {
        // The busy indicator started here is hidden by onCreatedRoom when the joined-room event
        // arrives.
        BusyIndicatorBox.instance.Show();
        PhotonNetwork.JoinRoom(roomName);
    }
    protected override void onBack()
    {
        Hide();
        MainMenuManager.instance.CreateBox(MenuType.PrivateRoomsMenu);
    }
    public override void Show()
    {
        base.Show();
        
        // Each opening resets the game type to Texas Poker along with its toggle.
        GlobalVariables.gameType    = GameType.TexasPoker;
        toggleTexasPoker.ToggleOnOff(true);

        CheckBankType();
    }
    void CheckBankType()
    {
        // Example: 250,000 credits gives 125,000, then 125, then 12, which is clamped to 10. For
        // gems, 300 gives 150, then 30, then 3. Fewer than 20,000 credits gives a maximum of 0.
        int maxCredit           = (int) GlobalVariables.Player.credits / 2;
        int maxBankValue        = maxCredit / 1000 / 10;
        if (bGem)
        {
            maxCredit           = (int) GlobalVariables.Player.gems / 2;
            maxBankValue        = maxCredit / 5 / 10;
        }
        maxBankValue            = Mathf.Clamp(maxBankValue, 0, 10);

        sliderBankAmount.slider.minValue = 1.0f;
        sliderBankAmount.slider.maxValue = maxBankValue;
        // The label is set directly below instead of waiting for a slider event.
        sliderBankAmount.slider.value = 0.0f;

        if (maxBankValue >= 1)
        {
            onBankAmountChanged(1.0f);
        }
        else
        {
            onBankAmountChanged(0.0f);
        }
    }
	void onBankAmountChanged(float sliderValue)
	{
        // Example: a slider value of 3 shows "Minimum : 3000", or 15 when bGem is set.
        int minBankAmount   = (int)(sliderValue * 1000.0f);
        if (bGem)
        {
            minBankAmount = (int)(sliderValue * 5.0f);
        }
        txtBankAmount.SetText("Minimum : " + minBankAmount);
	}
	void onToggleTexasPoker()
	{
		GlobalVariables.gameType = GameType.TexasPoker;
	}
	void onToggleTwentyOne()
	{
		GlobalVariables.gameType = GameType.Blackjack;
	}
	void onToggleBuGyi()
	{
		GlobalVariables.gameType = GameType.BuuGyi;
	}
	void onToggleKoeMee()
	{
		GlobalVariables.gameType = GameType.KoeMee;
	}	
	void onCreateRoom()
	{		
		int minBankAmount       = (int) (sliderBankAmount.slider.value * 1000.0f);
		if(bGem)
		{
			minBankAmount       = (int) (sliderBankAmount.slider.value * 5.0f);
		}

        // The balance must be at least twenty times the minimum. For example, a slider value of 2
        // means 2000, which needs 40,000 credits.
        if ((bGem && GlobalVariables.Player.gems < minBankAmount * 20) || (!bGem && GlobalVariables.Player.credits < minBankAmount * 20))
		{
			UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_NotEnoughCredits", MessageBoxType.OK, -1, true);
			return;
		}

		// The amount sent is read through the wrapper's Value property and scaled the same way.
		int bankAmount          = (int)(sliderBankAmount.Value * 1000.0f);
		if(bGem) 
		{
			bankAmount          = (int)(sliderBankAmount.Value * 5.0f);
        }

        string strRoomName = GlobalVariables.gameType.ToString() + "_";
		// The integer Random.Range gives 1000 to 9998, producing a name such as "Blackjack_4821";
		// the name is not checked for uniqueness here.
		string roomName = strRoomName + Random.Range(1000, 9999);
        RoomInfoManager.instance.CreatePrivateRoom(GlobalVariables.gameType, roomName, bGem, bankAmount ,inputFieldPassword.text);
    }
    void onCreatedRoom(bool val)
    {
        // Room events that arrive while the box is closed are ignored.
        if (!bActive)
        {
            return;
        }
        BusyIndicatorBox.instance.Hide();
        onBack();
    }    
}
