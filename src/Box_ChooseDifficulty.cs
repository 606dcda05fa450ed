/*
 * Runs the menu box where the player picks a difficulty by paging through five panels, then reacts
 * to multiplayer room events. Show resets the box, sets a title from the current game type and
 * starts on the first panel. The next and previous buttons move a selected index that MoveToIndex
 * turns into hiding the old panel, showing the new one, broadcasting the index and sliding the
 * layout. While the script is enabled it listens for room events: creating or joining a room
 * closes the box, and a failed random join creates a room from the options stored in
 * GlobalVariables.
 */
using System;
using AldaRex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Box_ChooseDifficulty : HUDBox
{
    public FontSelector txtTitle;
	public TextAsset configDifficulty;
	public RectTransform parentDifficulty;
	public RectTransform layout;

	// Singleton instance.
	private static Box_ChooseDifficulty instance = null;

	// Static singleton property
	public static Box_ChooseDifficulty Instance
	{
		// Finds the scene object on first access and caches it; if none exists it logs and returns
		// null, and the search repeats on the next access.
		get{
			//Assures that only one instance of Box_ChooseDifficulty is alive in the scene
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(Box_ChooseDifficulty)) as Box_ChooseDifficulty;
				if (instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}
			return instance;
		}
	}

	// Ensure that the instance is destroyed when the game is stopped in the editor.
	void OnApplicationQuit()
	{
		// Clears the static cache so a later play session does not keep a reference to a destroyed
		// object.
		instance = null;
	}

    public BetAmountButton[] betAmountButtons;
    public UI_Button btnNext;
	public UI_Button btnPrevious;
	public HUDBox[] boxes;

	/// <summary>
	/// Index of the visible panel, kept within 0 to 4 by the clamps in onNext and onPrevious.
	/// </summary>
	private int selectedIndex;
	/// <summary>
	/// A value of -1 means no panel is shown yet, so MoveToIndex has nothing to hide.
	/// </summary>
	private int prevSelectedIndex = -1;

	/// <summary>
	/// Horizontal distance between panels; panel 2 sits at x = -3840.
	/// </summary>
	private int itemWidth = 1920;
	private ArrayList AListDifficulty = new ArrayList();

	private GameObject go;

	protected override void Started()
    {
        base.Started();
        // The handlers are passed as method-name strings, so they must keep matching onNext and
        // onPrevious below.
        btnNext.AddEventListener(gameObject, "onNext", "onSelectionChanged");
        btnPrevious.AddEventListener(gameObject, "onPrevious", "onSelectionChanged");
    }

    public void Show(GameObject go)
    {
        Show();
		this.go = go;
		// Game types not listed in the switch leave wordId unchanged.
		var wordId = "";
		switch (GlobalVariables.gameType) {
		case GameType.BuuGyi:
			wordId = "ID_BuGyee";
			break;
		case GameType.DiceTraditional:
			wordId = "ID_Dice";
			break;
		case GameType.KoeMee:
			wordId = "ID_KoeMee";
			break;
		case GameType.Show:
			wordId = "ID_Show";
			break;
		case GameType.TexasPoker:
			wordId = "ID_Poker";
			break;
		case GameType.ShanKoeMee:
			wordId = "ID_ShanKoeMee";
			break;
		case GameType.Blackjack:
			wordId = "ID_Blackjack";
			break;
		}
		txtTitle.SetText (wordId);
        foreach (BetAmountButton betAmountButton in betAmountButtons)
        {
            betAmountButton.Initialise(gameObject);
        }

		// Setting prevSelectedIndex to -1 before MoveToIndex skips the Hide call. Setting it to 0
		// afterwards lets the first onNext hide panel 0.
		selectedIndex = 0;
		prevSelectedIndex = -1;
		btnPrevious.gameObject.SetActive (false);
		btnNext.gameObject.SetActive (true);
		MoveToIndex ();
		prevSelectedIndex = 0;


        InitialiseData();
    }

    protected override void onBack()
    {
        base.onBack();
        MainMenuManager.Instance.CreateBox(MenuType.GameSelectionMenu);
    }

    private void onNext()
	{
		prevSelectedIndex = selectedIndex;

		selectedIndex ++;
		// From 4 the index would reach 5, and the clamp keeps it at 4, the last panel, where the
		// next button is hidden.
		selectedIndex = Mathf.Clamp (selectedIndex, 0, 4);

		btnPrevious.gameObject.SetActive (true);
		if (selectedIndex == 4) {
			btnNext.gameObject.SetActive (false);	
		} else {
			btnNext.gameObject.SetActive (true);
		}
		MoveToIndex ();
	}

	private void onPrevious()
	{
		// At index 0 the clamp keeps the index at 0, so prevSelectedIndex is left as it was rather
		// than set to the same panel.
		if (selectedIndex != 0) {
			prevSelectedIndex = selectedIndex;
		}

		selectedIndex --;
		selectedIndex = Mathf.Clamp (selectedIndex, 0, 4);

		btnNext.gameObject.SetActive (true);
		if (selectedIndex == 0) {
			btnPrevious.gameObject.SetActive (false);
		} else {
			btnPrevious.gameObject.SetActive (true);
		}

		MoveToIndex ();
	}

	private void MoveToIndex()
	{
		if (prevSelectedIndex != -1) {
			boxes [prevSelectedIndex].Hide ();
		}

		// Both steps index into boxes, so it needs at least five entries.
		boxes [selectedIndex].Show ();

		// Broadcasts the new index under the "DifficultyChanged" key to any listeners.
		Messenger<int>.Invoke ("DifficultyChanged", selectedIndex);

		// Tweens the layout over 0.5 seconds with snapping to whole units; index 3 moves it to x =
		// -5760.
		layout.DOLocalMove(new Vector3( (itemWidth * -selectedIndex),0,0), 0.5f, true);
	}

    protected override void OnScriptEnable()
    {
        base.OnScriptEnable();
        // Both created and joined lead to the same handler, which closes the box. OnScriptDisable
        // removes each handler again.
        Photon_Events.OnCreatedRoom += onCreatedRoom; //When sb create the room
        Photon_Events.OnJoinedRoom += onCreatedRoom; //When sb is joined the room
        Photon_Events.OnFailedJoinRandomRoom += onFailedJoinRandomRoom; //Failed to join room
    }

    protected override void OnScriptDisable()
    {
        base.OnScriptDisable();
        Photon_Events.OnCreatedRoom -= onCreatedRoom;
        Photon_Events.OnJoinedRoom -= onCreatedRoom;
        Photon_Events.OnFailedJoinRandomRoom -= onFailedJoinRandomRoom;
    }

    private void InitialiseData()
    {
    }

    private void PrivateRoomChosen()
    {
        Hide();
        GlobalVariables.bPrivateRoomChosen = true;
        GlobalVariables.bPlayWithFriendsChosen = false;
        MainMenuManager.Instance.CreateBox(MenuType.JoinRoomsMenu);
    }

    /// <summary>
    /// Clears the private-room flag and sets up the card game scripts before asking RoomInfoManager
    /// for a random room.
    /// </summary>
    private void BetAmountChosen(EnvironmentType type)
    {
        GlobalVariables.bPrivateRoomChosen = false;
        // the lobby's one quick join (the bots' and the friends' too), with the table manager of the game
        PhotonRoomInfoManager.instance.InitialiseCardGameScripts();
        RoomInfoManager.instance.JoinRandomRoom(type);
    }

    private void PlayWithFriendsChosen()
    {
        Hide();
        GlobalVariables.bPlayWithFriendsChosen = true;
        GlobalVariables.bPrivateRoomChosen = false;
        MainMenuManager.Instance.CreateBox(MenuType.PlayWithFriendsMenu);
    }


    private void JoinRandomRoom(EnvironmentType type)
    {
        BusyIndicatorBox.Instance.Show();

        byte max;
        // Show variants allow five players; every other game allows six.
        if (GlobalVariables.gameType == GameType.Show || GlobalVariables.gameType == GameType.Show_AllIns)
            max = 5;
        else
            max = 6;

        GlobalVariables.roomOptions.MaxPlayers = max;
        GlobalVariables.roomOptions.IsOpen = true;
        GlobalVariables.roomOptions.IsVisible = true;
        GlobalVariables.roomOptions.PublishUserId = true;

        // Names the custom properties that are listed in the lobby and so can be matched when
        // joining at random.
        var arrayLobbyProperties = new string[]{"locale", "version_code", "game_type", "environment", "difficulty", "slots", "game_started", "winner_count", "bank_money", "minimum_bet"};

        GlobalVariables.roomOptions.CustomRoomPropertiesForLobby = arrayLobbyProperties;

        GlobalVariables.roomData [PhotonEnums.Room.minimum_bet] = GlobalVariables.MinBetAmount;
        // Maps the local game type to its network code; unlisted types fall back to Dice.
        switch (GlobalVariables.gameType) {
        case GameType.DiceTraditional:
            GlobalVariables.roomData [PhotonEnums.Room.game_type] = PhotonEnums.GameType.Dice;
            break;
        case GameType.BuuGyi:
            GlobalVariables.roomData [PhotonEnums.Room.game_type] = PhotonEnums.GameType.BuuGyee;
            break;
        case GameType.KoeMee:
            GlobalVariables.roomData [PhotonEnums.Room.game_type] = PhotonEnums.GameType.KoeMee;
            break;
        case GameType.Show:
            GlobalVariables.roomData [PhotonEnums.Room.game_type] = PhotonEnums.GameType.Show;
            break;
        case GameType.Blackjack:
            GlobalVariables.roomData [PhotonEnums.Room.game_type] = PhotonEnums.GameType.BlackJack;
            break;
        case GameType.ShanKoeMee:
            GlobalVariables.roomData [PhotonEnums.Room.game_type] = PhotonEnums.GameType.ShanKoeMee;
            break;
        case GameType.TexasPoker:
            GlobalVariables.roomData [PhotonEnums.Room.game_type] = PhotonEnums.GameType.TexasPoker;
            break;
        case GameType.Slot:
            GlobalVariables.roomData [PhotonEnums.Room.game_type] = PhotonEnums.GameType.Slot;
            break;
        case GameType.Roulette:
            GlobalVariables.roomData [PhotonEnums.Room.game_type] = PhotonEnums.GameType.Roulette;
            break;
        default:
            GlobalVariables.roomData [PhotonEnums.Room.game_type] = PhotonEnums.GameType.Dice;
            break;
        }

        GlobalVariables.roomData [PhotonEnums.Room.version_code] = PR_Config.versionCode;
        GlobalVariables.roomData [PhotonEnums.Room.locale] = PR_Config.Instance.curBundleVersion;
        GlobalVariables.roomData [PhotonEnums.Room.environment] = type.ToString();
        // The same roomData table serves as the expected properties for the join and as the room's
        // properties if one is created.
        GlobalVariables.roomOptions.CustomRoomProperties = GlobalVariables.roomData;

        // When this fails, the OnFailedJoinRandomRoom subscription sends control to
        // onFailedJoinRandomRoom, which creates a room from these options.
        PhotonNetwork.JoinRandomRoom(GlobalVariables.roomData, max);
    }


    void onMessageBoxOKClicked(int listIndex)
    {
        // Index 2 opens the gem exchange; any other index closes this box and opens the store with
        // no item selected.
        if (listIndex == 2)
            Box_ExchangeWithGems.Instance.Show();
        else {
            Hide ();
            Box_BottomBar.Instance.GoToStore (ShopItemType.None);
        }
    }

    private void HideDifficultyBox()
    {
        Hide();
    }

    /// <summary>
    /// Raises the failed join room event.
    /// </summary>
    private void onFailedJoinRandomRoom(bool recv)
    {
        // failed joined the room
        Debug.Log("Joining random failed! Possible of no room exist and now creating a new room");
		
		var roomname = GlobalVariables.gameType.ToString () + "_";
        // Random.Range with int arguments excludes the upper bound, so names end in 1000 to 9999,
        // for example "KoeMee_4821".
        PhotonNetwork.CreateRoom(roomname + UnityEngine.Random.Range(1000, 10000), GlobalVariables.roomOptions, TypedLobby.Default);
    }

    private void onCreatedRoom(bool obj)
    {
        // Closes the box once the player is in a room, whether they created it or joined it.
        HideDifficultyBox();
    }
}
