/*
 * Lists every Photon room in one of two panels, chosen by the room's environment property:
 * "Private" rooms in one and all others in the second. SetupMenu hides the bottom bar and builds
 * the lists; onBack shows the bar again and returns to the main menu. Refresh rebuilds both
 * panels, and Create closes this menu and opens Box_CreateNewPrivateRoom.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using AldaRex;
using CodeStage.AntiCheat.ObscuredTypes;

public class Menu_PrivateRooms : Menu
{
    #region variables

    public RectTransform parentRooms;
    public RectTransform parentPrivateRooms;

    public UI_Button btnCreate;    
    public UI_Button btnRefresh;

    public GameObject objNoRooms;
    public GameObject objNoPrivateRooms;

    private int roomsCount = 0;
    private int privateRoomsCount = 0;

    /// <summary>
    /// Spawned buttons for each panel, created at field initialisation so the first UpdateRooms can
    /// iterate them while empty.
    /// </summary>
    private ArrayList roomsList = new ArrayList();
    private ArrayList privateRoomsList = new ArrayList();
    #endregion

    #region Start/Stop functions
    protected override void Started()
    {
        base.Started();

        btnCreate.AddEventListener(gameObject, "onCreate", "onSelectionChanged");
        btnRefresh.AddEventListener(gameObject, "onRefresh", "onSelectionChanged");

    }

    public override void SetupMenu()
    {
        base.SetupMenu();

        roomsCount = 0;
        privateRoomsCount = 0;

        //*******************************
        // Hide the Taskbar
        //*******************************
        Box_BottomBar.instance.Hide();

        
        UpdateRooms();
    }
    protected override void onBack()
    {
        Box_BottomBar.instance.Show();
        DestroyMenu();
        MainMenuManager.instance.CreateBox(MenuType.MainMenu);
    }

    #endregion

    #region Update room functions
    /// <summary>
    /// Function : Update available rooms for joining
    /// </summary>
    private void UpdateRooms()
    {

        // Delete existing list
        foreach (RoomSelectionButton box in roomsList)
        {
            box.DeSpawn();
        }

        foreach(RoomSelectionButton box in privateRoomsList)
        {
            box.DeSpawn();
        }

        // Both lists are cleared only after every button in them is despawned, so no shown button
        // is left without an owner.
        roomsList.Clear();
        privateRoomsList.Clear();

        

        int privateCount = 0;
        int normalCount = 0;

        RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();
        foreach (RoomInfo roomInfo in roomInfos)
        {
            RoomSelectionButton box = SpawnManager.instance.SpawnRoomSelectionButton(Vector3.zero);
            ExitGames.Client.Photon.Hashtable table = roomInfo.CustomProperties;
            string gameType =  PhotonUtility.ParseString(table, PhotonEnums.Room.GameType);
            string locale = PhotonUtility.ParseString(table, PhotonEnums.Room.Locale);
            string password = PhotonUtility.ParseString(table, PhotonEnums.Room.Password);
            string environment = PhotonUtility.ParseString(table, PhotonEnums.Room.Environment);
            GameType type = GlobalVariables.GetGameTypeFromString(gameType);

            
            // Unlike JoinRoomsMenu there is no filter on open state, password or game type; every
            // room lands in exactly one panel. Each panel is indexed separately: rooms Private,
            // Normal, Private get private indexes 0 and 1 and normal index 0.
            if (environment == "Private")
            {
                box.Initialise(privateCount, roomInfo);
                box.transform.SetParent(parentPrivateRooms);
                privateRoomsList.Add(box);
                ++privateCount;
                
            }
            else
            {   
                box.Initialise(normalCount, roomInfo);
                box.transform.SetParent(parentRooms);
                roomsList.Add(box);
                ++normalCount;
                
            }

            // SetParent keeps the world transform by default, so local position and scale are
            // reset for both panels after parenting.
            box.transform.localPosition = Vector3.zero;
            box.transform.localScale = new Vector3(1, 1, 1);
        }

        
        // Both placeholders are hidden first, then each is shown only when its panel ended up with
        // no buttons.
        objNoRooms.SetActive(false);
        objNoPrivateRooms.SetActive(false);

        if (roomsList.Count <= 0)
        {
            objNoRooms.SetActive(true);

        }
        if (privateRoomsList.Count <= 0)
        {
            objNoPrivateRooms.SetActive(true);

        }         
    }

    #endregion

    #region Button functions
    private void onCreate()
    {
        // The menu is destroyed before the box opens, and the bottom bar stays hidden since onBack
        // is not run.
        DestroyMenu();
        Box_CreateNewPrivateRoom.instance.Show();
    }

    private void onRefresh()
    {
        UpdateRooms();
    }
    #endregion
}
