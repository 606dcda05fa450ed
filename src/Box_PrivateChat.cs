/*
 * Runs a one-to-one chat with another player. Show accepts either a PR_Player, which it turns into
 * a PR_PrivateMessageList, or a conversation entry directly; it keeps the entry, sets the title to
 * the other side's name and requests the messages from PR_ChatPrivateMessage.GetMessages.
 * callbackItems replaces the adapter contents with the reply, sorted by date. Typed text passes a
 * bad-word check before onSendPrivateMessage posts it to the recipient and appends a local copy.
 * Stickers arrive through the "StickerSelected" messenger event while the script is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DalroMex.UI;
using EnhancedUI.EnhancedScroller;

using AldaRex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

public class Box_PrivateChat : HUDBox
{
    private static Box_PrivateChat s_Instance = null;

    public UI_Button btnSubmit;
    public UI_Button btnSticker;
    public UI_UnityInputField inputField;
    public FontSelector txtTitle;
    public Adapter_OSAChat adapterChat;

    /// <summary>
    /// Set only by Show(PR_Player); sending always uses messageInfo instead.
    /// </summary>
    PR_Player player;
    PR_PrivateMessageList messageInfo;

    public static Box_PrivateChat instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_PrivateChat)) as Box_PrivateChat;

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

    List<string> player_to_ids = new List<string>();
    EnhancedUI.SmallList<PR_ChatMessage> _data = new EnhancedUI.SmallList<PR_ChatMessage>();

    public ChatItem chatItem01;
    public ChatItem chatItem02;

    public ChatItem chatItem01Sticker;
    public ChatItem chatItem02Sticker;

    protected string curChatMessage = string.Empty;

    protected override void Started()
    {
        inputField.AddEventListener(this.gameObject, "onInputSelected", "onInputSubmit");
        btnSubmit.AddEventListener(this.gameObject, "onSubmit", "onSelectionChanged");
        btnSticker.AddEventListener(this.gameObject, "onSticker", "onSelectionChanged");

        inputField.onEndEdit.AddListener(delegate(string text)
        {
            LockInput(inputField);
        });
    }

    public void Show(PR_Player player)
    {
        // This local hides the field of the same name; the field is assigned in the other
        // overload. my_id falls back to user_id when empty, and both name and player_name_from are
        // copied so the title logic has a name in either case.
        PR_PrivateMessageList messageInfo = new PR_PrivateMessageList();
        this.player = player;

        messageInfo.my_id = player.my_id;

        if (string.IsNullOrEmpty(player.my_id))
            messageInfo.my_id = player.user_id;

        messageInfo.name = player.name;
        messageInfo.player_name_from = player.player_name_from;

        Show(messageInfo);
    }

    public void Show(PR_PrivateMessageList messageInfo)
    {
        base.Show();

        this.messageInfo = messageInfo;

        bCanSendSticker = true;

        // remove all the old data and update the scroller.
        _data.Clear();

        // If the entry's my_id is this player's own id, the entry came from the other side, so the
        // title shows player_name_from; otherwise it shows name.
        if (GlobalVariables.Player.my_id == messageInfo.my_id)
            txtTitle.SetText(messageInfo.player_name_from, true, ELanguage.None);
        else
            txtTitle.SetText(messageInfo.name, true, ELanguage.None);

        // Hidden again in callbackItems, whether the request succeeds or fails.
        BusyIndicatorBox.instance.ShowWithoutBackground();

        PR_ChatPrivateMessage.GetMessages(messageInfo.my_id, 0, 30, callbackItems);
    }

    private void LockInput(InputField input)
    {
        Debug.Log("Editing ended : " + input.text);
        OnEditFinished();
    }

    private void OnEditFinished()
    {
        if (inputField.text != string.Empty)
        {
            // onSubmit filters curChatMessage, not the field, so the text must pass through here
            // first.
            curChatMessage = inputField.text;

            onSubmit();
        }
    }

    protected override void onBack()
    {
        base.onBack();

        Hide();

        // Navigation only happens when a MainMenuManager exists, otherwise the box just hides. The
        // chat list is reopened directly; any other lastMenu is rebuilt through CreateBox.
        if (MainMenuManager.instance != null)
        {
            if (GlobalVariables.lastMenu == MenuType.ChatListMenu)
                Box_ChatList.instance.Show();
            else
                MainMenuManager.instance.CreateBox(GlobalVariables.lastMenu);
        }
    }

    protected override void OnScriptEnable()
    {
        base.OnScriptEnable();

        Messenger<StickerItem>.AddListener("StickerSelected", OnStickerSelected);
    }

    protected override void OnScriptDisable()
    {
        base.OnScriptDisable();

        Messenger<StickerItem>.RemoveListener("StickerSelected", OnStickerSelected);
    }

    #region PRIVATE_METHODS
    protected virtual void onSubmit()
    {
        // Emptiness is checked on the field, but the text that gets filtered and sent is
        // curChatMessage.
        if (inputField.text != string.Empty)
        {
            int badWordLevel = 0;
            string newMessage = WordUtility.ReplaceBadWords(curChatMessage, out badWordLevel);

            // Uses the same thresholds as the in-room chat: 3 or more bans the player and quits
            // through code -9, 1 or 2 warns. Both log the raw text and send nothing.
            if (badWordLevel >= 3)
            {
                PR_Player.BanPlayer("ID_BannedReason_BadWords", null);
                UI_MessageBox.instance.Show(this.gameObject, "ID_Warning", "ID_BadWordLevel02", MessageBoxType.OK, -9, true);
                PR_ChatMessage.Create(PR_Profile.Locale, "banned", "private", curChatMessage, string.Empty, string.Empty);
            }
            else if (badWordLevel >= 1)
            {
                UI_MessageBox.instance.Show(this.gameObject, "ID_Warning", "ID_BadWordLevel01", MessageBoxType.OK, -1, true);
                PR_ChatMessage.Create(PR_Profile.Locale, "banned", "private", curChatMessage, string.Empty, string.Empty);
            }
            else
            {
                onSendPrivateMessage(newMessage, string.Empty, string.Empty, PR_Utility.ParseString(GlobalVariables.Player.key_value_data, "badge_url", false));
            }
        }
        else
        {
            ToastBox.instance.Show("ID_YouNeedToTypeSomething", true);
        }
    }

    void onMessageBoxOKClicked(int returnedCode)
    {
        // -9 is the return code given to the ban message box in onSubmit.
        if (returnedCode == -9)
        {
            Application.Quit();
        }
    }

    void onSticker()
    {
        Box_Stickers.instance.Show();
    }

    #region PUBLIC_METHODS
    #endregion

    protected bool bCanSendSticker = true;
    protected virtual void OnStickerSelected(StickerItem stickerItem)
    {
        if (!bActive)
            return;

        Box_Stickers.instance.Hide();

        // Stickers use the literal text "sticker" plus the sticker's id and its "icon_url_300"
        // image entry.
        onSendPrivateMessage("sticker", stickerItem.sticker.my_id, PR_Utility.ParseString(stickerItem.sticker.images, "icon_url_300", false));

        bCanSendSticker = false;

        Invoke("ResetSendSticker", 10);
    }

    void ResetSendSticker()
    {
        bCanSendSticker = true;
    }

    void onSendPrivateMessage(string message, string sticker_id = "", string sticker_url = "", string badge_url = "")
    {
        if (!string.IsNullOrEmpty(message) || !string.IsNullOrEmpty(sticker_url))
        {
            // The recipient starts as messageInfo.my_id and falls back to player_id_from when that
            // is this player's own id or empty. For example, an entry with my_id equal to the
            // player's own id "A" and player_id_from "B" sends to "B".
            string toPlayerID = messageInfo.my_id;

            if (toPlayerID == GlobalVariables.Player.my_id)
                toPlayerID = messageInfo.player_id_from;

            if (string.IsNullOrEmpty(toPlayerID))
                toPlayerID = messageInfo.player_id_from;

            // The message is posted without a callback; the local copy below appears straight
            // away, timed by the local clock.
            PR_ChatPrivateMessage.Create(toPlayerID, message, sticker_id, sticker_url);

            PR_ChatMessage newMessage = new PR_ChatMessage();
            newMessage.fb_id = GlobalVariables.Player.fb_id;
            newMessage.player_id = GlobalVariables.Player.my_id;
            newMessage.message = message;
            newMessage.sticker_url = sticker_url;
            newMessage.badge_url = badge_url;
            newMessage.created_at = System.DateTime.Now;

            adapterChat.AddItem(newMessage);

            adapterChat.ScrollToLast();

            inputField.text = string.Empty;

            curChatMessage = string.Empty;
        }
    }
    #endregion

    protected int callbackItems(WWW www)
    {
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {
            int statusCode = -1;
            JArray jArr = PR_Resource.LoadJDataArray(www.text, out statusCode);

            if (statusCode == PR_Resource.HTTP_OK)
            {
                // Clearing first means a reply replaces the list, so reopening a conversation
                // never doubles its messages.
                adapterChat.ResetItems(new List<PR_ChatMessage>());

                List<PR_ChatMessage> newItems = new List<PR_ChatMessage>();

                foreach (JObject jMessage in jArr)
                {
                    PR_ChatMessage newMessage = new PR_ChatMessage(jMessage);
                    newItems.Add(newMessage);
                }

                newItems.Sort(new SortByDateHelper());

                // add an item to the data
                adapterChat.CreateItems(newItems);
                adapterChat.ScrollToLast();
            }
        }
        else
        {
            if (!PR_Config.bReleaseVersion)
                Debug.Log(www.error);
        }

        return 0;
    }
}
