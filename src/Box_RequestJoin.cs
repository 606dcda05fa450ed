/*
 * Shows an incoming join request with accept and reject actions. Accepting copies the stored
 * message's sender and room name into GlobalVariables, marks play with friends, fires the
 * invite-accepted event and opens the main menu. Back takes the reject path.
 */
using UnityEngine;
using AldaRex;

public class Box_RequestJoin : HUDBox
{
    public UI_Button                                   btnAccept;
    public FontSelector                                txtDescription;

    private static Box_RequestJoin                     s_Instance = null;

    /// <summary>
    /// Only Show(ChatMessage) sets this field, and onAccept reads it. Accepting therefore relies on
    /// that overload having been used.
    /// </summary>
    private ChatMessage chatMessage;

    public static Box_RequestJoin instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_RequestJoin)) as Box_RequestJoin;
                if (s_Instance == null)
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    protected override void Started()
    {
        btnAccept.AddEventListener(this.gameObject, "onAccept", "onSelectionChanged");
    }

    public void Show(ChatMessage chatMessage)
    {
        base.Show();

        this.chatMessage = chatMessage;

        txtDescription.SetText(chatMessage.message);
    }


    /// <summary>
    /// This overload sets only the text; chatMessage keeps its earlier value.
    /// </summary>
    public void Show(string message)
    {
        base.Show();

        txtDescription.SetText(message);
    }

    void onAccept()
    {
        SendChatMessage("reply_join", "true", string.Format("{0} accepted your invite.", GlobalVariables.Player.name));

        GlobalVariables.sender = chatMessage.sender;
        GlobalVariables.senderRoomName = chatMessage.room_name;

        // base.onBack is called rather than this class's onBack, so accepting does not also run
        // the reject reply.
        base.onBack();

        GlobalVariables.bPlayingWithFriends = true;
        PR_Events.FireInviteAccepted(true);
        MainMenuManager.instance.CreateBox(MenuType.MainMenu);
    }

    protected override void onBack()
    {
        SendChatMessage("reply_join", "false", string.Format("{0} rejected your invite.", GlobalVariables.Player.name));
        base.onBack();
    }

    void SendChatMessage(string type, string status, string message)
    {
    }
}
