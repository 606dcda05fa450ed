using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled row of a room list (JoinRoomsMenu, Menu_PrivateRooms): the room's name, players and stake.
/// Tapping it joins the room.
/// </summary>
public class RoomSelectionButton : PoolObject
{
    public UI_Button btnJoin;
    public Text txtRoomName;
    public Text txtPlayers;
    public Text txtMinimumBet;

    private int index;
    private RoomInfo roomInfo;

    protected override void Started()
    {
        btnJoin.AddEventListener(gameObject, "onJoin", "onSelectionChanged");
    }

    public string RoomName
    {
        get { return roomInfo != null ? roomInfo.Name : string.Empty; }
    }

    public void Initialise(int index, RoomInfo roomInfo)
    {
        this.index = index;
        this.roomInfo = roomInfo;

        int minimumBet = PhotonUtility.ParseInt(roomInfo.CustomProperties, PhotonEnums.Room.MinimumBet);
        txtRoomName.text = roomInfo.Name;
        txtPlayers.text = string.Format("{0}/{1}", roomInfo.PlayerCount, roomInfo.MaxPlayers);
        txtMinimumBet.text = minimumBet.ToString();
        Debug.Log(string.Format("Room listed: {0} ({1}/{2} players, minimum bet {3})", roomInfo.Name, roomInfo.PlayerCount, roomInfo.MaxPlayers, minimumBet));
    }

    void onJoin()
    {
        if (roomInfo == null)
        {
            return;
        }
        Debug.Log("Joining room " + roomInfo.Name);
        // Menu_PrivateRooms lists the rooms of every game: the table is the room's game.
        string gameType = PhotonUtility.ParseString(roomInfo.CustomProperties, PhotonEnums.Room.GameType);
        if (!string.IsNullOrEmpty(gameType))
        {
            GlobalVariables.gameType = GlobalVariables.GetGameTypeFromString(gameType);
        }
        GlobalVariables.MinBetAmount = PhotonUtility.ParseInt(roomInfo.CustomProperties, PhotonEnums.Room.MinimumBet);
        RoomInfoManager.instance.JoinRoom(roomInfo.Name);
    }
}
