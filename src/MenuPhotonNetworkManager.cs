using UnityEngine;
using AldaRex;

/// <summary>
/// The menu's connection to the realtime server. Connect() signs in with the player's user id and
/// joins the lobby (which lists the rooms); the Photon callbacks of connecting and of creating and
/// joining rooms are passed on as Photon_Events, which the menus and RoomInfoManager listen to.
/// </summary>
public class MenuPhotonNetworkManager : Photon.PunBehaviour
{
    private static MenuPhotonNetworkManager s_Instance = null;

    public static MenuPhotonNetworkManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(MenuPhotonNetworkManager)) as MenuPhotonNetworkManager;

                if (s_Instance == null)
                    Debug.Log("Could not locate an MenuPhotonNetworkManager object. \n You have to have exactly one MenuPhotonNetworkManager in the scene.");
            }
            return s_Instance;
        }
    }

    public string gameVersion = "1";

    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    public void Connect()
    {
        if (PhotonNetwork.connected || PhotonNetwork.connectionState == ConnectionState.Connecting)
        {
            Debug.Log("Photon: already " + PhotonNetwork.connectionState);
            return;
        }

        PR_Player player = GlobalVariables.Player != null ? GlobalVariables.Player : PR_Player.Player;
        if (player != null)
        {
            // Photon knows the player by its user id, so friends find it by that id.
            if (PhotonNetwork.AuthValues == null || string.IsNullOrEmpty(PhotonNetwork.AuthValues.UserId))
            {
                PhotonNetwork.AuthValues = new AuthenticationValues(player.user_id);
            }
            PhotonNetwork.playerName = player.name;
        }

        Debug.Log("Photon: connecting");
        PhotonNetwork.autoJoinLobby = true;
        PhotonNetwork.ConnectUsingSettings(gameVersion);
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("Photon: connected to master as " + PhotonNetwork.player.UserId);
    }

    public override void OnJoinedLobby()
    {
        Debug.Log("Photon: connected, in the lobby");
        Photon_Events.FirePhotonNetworkConnectedEvent(true);
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("Photon: failed to connect: " + cause);
    }

    public override void OnDisconnectedFromPhoton()
    {
        Debug.Log("Photon: disconnected");
    }

    public override void OnCreatedRoom()
    {
        Debug.Log("Photon: created room " + PhotonNetwork.room.Name);
        EnsureTableManager();
        Photon_Events.FireCreatedRoomEvent(true);
    }

    public override void OnJoinedRoom()
    {
        Debug.Log(string.Format("Photon: joined room {0} ({1} players)", PhotonNetwork.room.Name, PhotonNetwork.room.PlayerCount));
        EnsureTableManager();
        Photon_Events.FireJoinedRoomEvent(true);
    }

    // A menu that created or joined the room itself (JoinRoomsMenu) has not put the game's table
    // manager in place, which the listeners of these events load the table with.
    private void EnsureTableManager()
    {
        if (FindObjectOfType(typeof(PhotonNetworkManager)) == null && PhotonRoomInfoManager.instance != null)
        {
            PhotonRoomInfoManager.instance.InitialiseCardGameScripts();
        }
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("Photon: joining the room failed: " + codeAndMsg[codeAndMsg.Length - 1]);
        Photon_Events.FireFailedJoinRoomEvent(false);
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        Debug.Log("Photon: no room to join: " + codeAndMsg[codeAndMsg.Length - 1]);
        Photon_Events.FireFailedJoinRandomRoomEvent(false);
    }

    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("Photon: creating the room failed: " + codeAndMsg[codeAndMsg.Length - 1]);
        Photon_Events.FireFailedJoinRoomEvent(false);
    }
}
