/*
 * Context menu of actions on another user: view profile, transfer credits, add or remove a friend
 * and report. Each Show overload turns its source (a Photon player, either chat message type, a
 * PR_Player, or a name and id pair) into a PR_User in m_user; some also keep the PR_Player in
 * m_player, and each chooses which buttons are visible. Handlers read those fields, start a server
 * call with a callback and hide the menu. Hide clears both fields, so handlers pass on what they
 * need before hiding, and callbacks report the outcome in a message box.
 */
using UnityEngine;
using System.Collections;
using AldaRex;
using Canis.UI;

public class Box_MoreUserInfo : HUDBox
{
    public UI_Button btnViewProfile;
    public UI_Button btnTransferCredits;
    public UI_Button btnSendPM;
    public UI_Button btnAddToGroupChat;
    public UI_Button btnRemoveFromFriend;
    public UI_Button btnBlock;
    public UI_Button btnReport;

    private PR_Player m_player;
    private PR_User m_user;
    private bool m_isFriend = false;
    private string m_userID;
    private string m_userInGameName=string.Empty;

    private static Box_MoreUserInfo _instance = null;

    /// <summary>
    /// Looks the menu up in the scene on first use and caches it; if none exists it logs a message
    /// and returns null.
    /// </summary>
    public static Box_MoreUserInfo instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType(typeof(Box_MoreUserInfo)) as Box_MoreUserInfo;
                if (_instance == null)
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }
            return _instance;
        }
    }
    void OnApplicationQuit()
    {
        _instance = null;
    }

    /// <summary>
    /// Buttons are bound by handler name, and four of them start hidden. The Show overloads later
    /// switch the friend, group chat and report buttons for each case.
    /// </summary>
    protected override void Started()
    {
        btnViewProfile.AddEventListener(this.gameObject, "onViewProfile", "onSelectionChanged");
        btnTransferCredits.AddEventListener(this.gameObject, "onTransferCredits", "onSelectionChanged");
        btnSendPM.AddEventListener(this.gameObject, "onSendPM", "onSelectionChanged");
        btnAddToGroupChat.AddEventListener(this.gameObject, "onAddToGroupChat", "onSelectionChanged");
        btnRemoveFromFriend.AddEventListener(this.gameObject, "onRemoveFromFriend", "onSelectionChanged");
        btnBlock.AddEventListener(this.gameObject, "onBlock", "onSelectionChanged");
        btnReport.AddEventListener(this.gameObject, "onReport", "onSelectionChanged");

        btnAddToGroupChat.gameObject.SetActive(false);
        btnReport.gameObject.SetActive(false);
        btnSendPM.gameObject.SetActive(false);
        btnBlock.gameObject.SetActive(false);
    }

    /// <summary>
    /// Goes through the PR_User overload, so the friend button and its label follow that user's
    /// friend state.
    /// </summary>
    public void Show(PhotonPlayer player, Vector3 screenPos)
    {
        base.Show();
        Show(player.toPRUser(), screenPos);
    }

    public void Show(PR_ChatMessage message, Vector3 screenPos)
    {
        base.Show();

        PR_User user = new PR_User();
        // The in-game name is the sender's name; the id is the sender's player (the server takes either id).
        user.userInGameName = message.player_name;
        user.ID = message.player_id;
        Show(user, screenPos);
    }

    /// <summary>
    /// The in-game name comes from PhotonID and the id from PRUserID; the PR_User overload then
    /// sets the buttons.
    /// </summary>
    public void Show(ChatMessage message, Vector3 screenPos)
    {
        base.Show();

        PR_User user = new PR_User();
        user.userInGameName = message.PhotonID;
        user.ID = message.PRUserID;
        Show(user, screenPos);
    }

    /// <summary>
    /// Keeps the PR_Player too, so profile and credit transfer use it directly. The friend button
    /// is hidden and report is shown, and m_isFriend is not updated here, unlike in the PR_User
    /// overload.
    /// </summary>
    public void Show(PR_Player player, Vector3 screenPos)
    {
        base.Show();

        PR_User user = new PR_User();
        user.userInGameName = player.name;
        user.ID = player.my_id;

        m_player = player;
        m_user = user;

        btnRemoveFromFriend.gameObject.SetActive(false);
        btnAddToGroupChat.gameObject.SetActive(false);
        btnReport.gameObject.SetActive(true);
    }

    /// <summary>
    /// Keeps only m_user; m_player stays null if the menu was hidden before, so the handlers fall
    /// back to m_user.
    /// </summary>
    public void Show(string userInGameName, string id)
    {
        base.Show();

        PR_User user = new PR_User();
        user.userInGameName = userInGameName;
        user.ID = id;

        m_user = user;

        btnRemoveFromFriend.gameObject.SetActive(false);
        btnAddToGroupChat.gameObject.SetActive(false);
        btnReport.gameObject.SetActive(true);
    }

    /// <summary>
    /// The friend button serves for both add and remove: m_isFriend records which label was set, so
    /// onRemoveFromFriend sends the matching request.
    /// </summary>
    public void Show(PR_User user,  Vector3 screenPos)
    {
        base.Show();
        
        m_user = user;

        if (PR_User.IsFriend(user))
        {
            btnRemoveFromFriend.SetText("ID_RemoveFromFriend", true);
            m_isFriend = true;
        }
        else
        {
            btnRemoveFromFriend.SetText("ID_AddAsFriend", true);
            m_isFriend = false;
        }

        btnRemoveFromFriend.gameObject.SetActive(true);
        btnAddToGroupChat.gameObject.SetActive(false);
        btnReport.gameObject.SetActive(false);
    }

    /// <summary>
    /// After this, a handler sees null models, which is why each handler passes ids on before
    /// calling Hide.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        m_player = null;
        m_user = null;
    }

    /// <summary>
    /// Tapping outside the menu closes it.
    /// </summary>
    protected override void OnCancelledOnScreen3D(TouchInfo3D info)
    {
        Hide();
    }

    void onViewProfile()
    {
        // A menu shown for a user opens the profile of that user's player.
        if (m_player == null)
            m_player = new PR_Player { my_id = m_user.player_id, user_id = m_user.ID, name = m_user.userInGameName };
        // The profile box receives m_player before Hide clears the field.
        Box_OtherPlayerProfile.instance.Show(m_player);
        this.Hide();
    }

    void onTransferCredits()
    {
        // A kept player is passed by my_id with false; otherwise the user ID is passed with true,
        // so the flag differs between the two kinds of id.
        if(m_player != null)
            Box_CreditsTransfer.instance.Show(m_player.my_id, false);
        else if(m_user != null)
            Box_CreditsTransfer.instance.Show(m_user.ID, true);
        this.Hide();
    }

    void onSendPM()
    {
        this.Hide();
    }
    void onAddToGroupChat()
    {
    }
    void onRemoveFromFriend()
    {
        // The request goes out before Hide clears m_user. The busy indicator shown afterwards is
        // hidden by callbackAddFriend or callbackRemoveFriend.
        if(m_isFriend)
        {
            PR_Friend.RemoveFriend(m_user.ID,callbackRemoveFriend);
        }
        else
        {
            PR_Friend.AddFriend(m_user.ID, callbackAddFriend);

            // The push text is the localized request message formatted with the local player's
            // name, and it is skipped when that name is empty. It is sent right after the request,
            // without waiting for the request's result.
            if (!string.IsNullOrEmpty(GlobalVariables.Player.name))
            {
                string message = string.Format(Localisation.instance.GetText("ID_NewFriendRequestMessage"), GlobalVariables.Player.name);
                PR_PushNotification.SendPushToPlayer(m_user.ID, message);
            }
        }
        Hide();
        BusyIndicatorBox.instance.Show();
    }

    void onReport()
    {
        // Both overloads that show Report give m_user the player's id.
        if (m_user != null)
        {
            BusyIndicatorBox.instance.Show();
            // The reason text is fixed; callbackReport hides the busy indicator shown above.
            PR_Player.ReportPlayer(m_user.ID,"He's cheating the game!", callbackReport);
            this.Hide();
        }
    }

    /// <summary>
    /// This callback leaves the busy indicator as it is. On OK it hides the menu, refreshes the
    /// local user data and confirms; other codes show the server's text, and transport errors show
    /// a localized connection error.
    /// </summary>
    int callbackBlockFriend(WWW call)
    {
        if (string.IsNullOrEmpty(call.error))
        {
            int responseCode = -1;
            Hashtable response = PR_Resource.LoadData(call.text, out responseCode);
            if (responseCode == PR_Resource.HTTP_OK)
            {
                this.Hide();
                PR_User.RefreshUserData();
                UI_MessageBox.instance.Show(this.gameObject, "Successful", "You've successfully blocked your friend.", MessageBoxType.OK,-1,false);
            }
            else // Other than OK
            {
                UI_MessageBox.instance.Show(this.gameObject, 
                    "Error",
                    call.text
                    , MessageBoxType.OK,-1,false);
            }
        }
        else // Server or connection problems
        {
            UI_MessageBox.instance.Show(this.gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK,1,true);
        }
        return 0;
    }

    
    /// <summary>
    /// Hides the busy indicator first, so it is cleared on every outcome. On OK it refreshes user
    /// data, since the friend list changed, then confirms that the request was sent.
    /// </summary>
    int callbackAddFriend(WWW call)
    {
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(call.error))
        {
            int responseCode = -1;
            
            Hashtable response = PR_Resource.LoadData(call.text, out responseCode);

            if (responseCode == PR_Resource.HTTP_OK)
            {
                this.Hide();
                PR_User.RefreshUserData();
                UI_MessageBox.instance.Show(this.gameObject, "Successful", "Friend request sent!", MessageBoxType.OK,-1,false);
            }
            else // Other than OK
            {
                UI_MessageBox.instance.Show(this.gameObject, 
                    "Error",
                    call.text
                    , MessageBoxType.OK,-1,false);
            }
        }
        else // Server or connection problems
        {
            UI_MessageBox.instance.Show(this.gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
        }
        return 0;
    }

    /// <summary>
    /// Same flow as callbackAddFriend, except that the confirmation is shown before the menu hides.
    /// </summary>
    int callbackRemoveFriend(WWW call)
    {
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(call.error))
        {
            int responseCode = -1;
            Hashtable response = PR_Resource.LoadData(call.text, out responseCode);
            if (responseCode == PR_Resource.HTTP_OK)
            {
                UI_MessageBox.instance.Show(this.gameObject, "Successful", "Friend removed!", MessageBoxType.OK,-1,false);
                PR_User.RefreshUserData();
                this.Hide();
            }
            else // Other than OK
            {
                UI_MessageBox.instance.Show(this.gameObject, 
                    "Error",
                    call.text
                    , MessageBoxType.OK,-1,false);
            }
        }
        else // Server or connection problems
        {
            UI_MessageBox.instance.Show(this.gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK,1,true);
        }
        return 0;
    }

    /// <summary>
    /// Uses localized keys for the success message; the error branches work as in the other
    /// callbacks.
    /// </summary>
    int callbackReport(WWW call)
    {
        BusyIndicatorBox.instance.Hide();
        
        if (string.IsNullOrEmpty(call.error))
        {
            int responseCode = -1;
            Hashtable response = PR_Resource.LoadData(call.text, out responseCode);
            if (responseCode == PR_Resource.HTTP_OK)
            {
                this.Hide();
                PR_User.RefreshUserData();
                UI_MessageBox.instance.Show(this.gameObject, "ID_Successful", "ID_PlayerReported", MessageBoxType.OK,-1,false);
            }
            else // Other than OK
            {
                UI_MessageBox.instance.Show(this.gameObject, 
                    "Error",
                    call.text
                    , MessageBoxType.OK,-1,false);
            }
        }
        else // Server or connection problems
        {
            UI_MessageBox.instance.Show(this.gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK,1,true);
        }
        return 0;
    }

}
