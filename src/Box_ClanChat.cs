/*
 * Shows the player's clan chat. Show sets the clan name as the title and requests the clan's
 * messages. callbackItems replaces the adapter contents with those messages, sorted by
 * SortByDateHelper. Sending posts a message to the server and at once appends a local copy. Text
 * comes from the submit button; stickers arrive through the "StickerSelected" messenger event,
 * which the box listens to only while the script is enabled. Back returns to the chat list if that
 * was the last menu, otherwise to the player's clan screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DalroMex.UI;
using EnhancedUI.EnhancedScroller;

using AldaRex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

public class Box_ClanChat : HUDBox
{
    private static Box_ClanChat s_Instance = null;

    public UI_Button btnSubmit;
    public UI_Button btnSticker;
    public UI_UnityInputField inputField;
    public FontSelector txtTitle;
    public Adapter_OSAChat adapterChat;
    PR_Player playerTo;

    private bool bInitialised = false;

    public static Box_ClanChat instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_ClanChat)) as Box_ClanChat;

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

    int itemCount = 0;
    List<string> player_to_ids = new List<string>();

    public ChatItem chatItem01;
    public ChatItem chatItem02;

    public ChatItem chatItem01Sticker;
    public ChatItem chatItem02Sticker;

    protected override void Started()
    {
        inputField.AddEventListener(this.gameObject, "onInputSelected", "onInputSubmit");
        btnSubmit.AddEventListener(this.gameObject, "onSubmit", "onSelectionChanged");
        btnSticker.AddEventListener(this.gameObject, "onSticker", "onSelectionChanged");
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

    public override void Show()
    {
        base.Show();

        bCanSendSticker = true;

        // Without a clan id the box stays shown but only displays a toast; no messages are
        // requested.
        if (GlobalVariables.Player.clan_id == string.Empty)
        {
            ToastBox.instance.Show("ID_PlayerDontHaveClanYet", false);
            return;
        }

        rows.Clear();

        PR_Clan myClan = new PR_Clan(GlobalVariables.Player.clan_info);
        txtTitle.SetText(myClan.name, false, ELanguage.None);

        // The reply is handled asynchronously by callbackItems, which clears the adapter and
        // refills it.
        PR_Clan.GetClanMessages(callbackItems);
        
        bInitialised = true;
    }

    protected override void onBack()
    {
        Hide();

        if (GlobalVariables.lastMenu == MenuType.ChatListMenu)
        {
            // lastMenu is reset to None, so a later back from this box falls through to
            // Box_ClanMy.
            GlobalVariables.lastMenu = MenuType.None;
            Box_ChatList.instance.Show();
        }
        else
        {
            Box_ClanMy.instance.Show();
        }
    }

    protected virtual void onSubmit()
    {
        if (inputField.text != string.Empty)
        {
            // A text message carries the badge_url read from the player's key_value_data; this
            // path does no bad-word filtering.
            onSendClanMessage(inputField.text, string.Empty, string.Empty, PR_Utility.ParseString(GlobalVariables.Player.key_value_data, "badge_url", false));
        }
        else
        {
            ToastBox.instance.Show("ID_YouNeedToTypeSomething", true);
        }
    }

    void onSticker()
    {
        Box_Stickers.instance.Show();
    }

    void ResetSendSticker()
    {
        bCanSendSticker = true;
    }

    protected bool bCanSendSticker = true;
    protected virtual void OnStickerSelected(StickerItem stickerItem)
    {
        // Every enabled chat box in this document listens for the same event, so an inactive box
        // ignores it; otherwise each listening box would send the sticker.
        if (!bActive)
            return;

        Box_Stickers.instance.Hide();

        // A sticker is sent with the literal text "sticker", the sticker's id and the
        // "icon_url_300" entry from its images, and no badge.
        onSendClanMessage("sticker", stickerItem.sticker.my_id, PR_Utility.ParseString(stickerItem.sticker.images, "icon_url_300", false));

        bCanSendSticker = false;

        // bCanSendSticker goes false and ResetSendSticker, called by name through Unity's Invoke,
        // restores it after 10 seconds.
        Invoke("ResetSendSticker", 10);
    }

    void onSendClanMessage(string message, string sticker_id = "", string sticker_url = "", string badge_url = "")
    {
        // Either text or a sticker URL is enough; because stickers pass "sticker" as text, the
        // first test already holds for them.
        if (!string.IsNullOrEmpty(message) || !string.IsNullOrEmpty(sticker_url))
        {
            // The message is posted without a callback. The local copy is added at once with the
            // player's ids and the local clock, so it appears before the server has stored it.
            PR_Clan.CreateNewClanMessage(message, sticker_id, sticker_url);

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
        }
    }

    protected int callbackItems(WWW www)
    {
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {
            int statusCode = -1;
            JArray jArr = PR_Resource.LoadJDataArray(www.text, out statusCode);

            if (statusCode == PR_Resource.HTTP_OK)
            {
                // Clearing first means each reply replaces the whole list instead of appending
                // duplicates of messages already shown.
                adapterChat.ResetItems(new List<PR_ChatMessage>());

                List<PR_ChatMessage> newItems = new List<PR_ChatMessage>();

                foreach (JObject jMessage in jArr)
                {
                    PR_ChatMessage newMessage = new PR_ChatMessage(jMessage);
                    newItems.Add(newMessage);
                }

                // Messages are sorted locally, so the display does not depend on the order the
                // server returns them in.
                newItems.Sort(new SortByDateHelper());

                // add an item to the data
                adapterChat.CreateItems(newItems);
                adapterChat.ScrollToLast();
            }
        }
        else
        {
            // Network errors are logged only in non-release builds; otherwise they are ignored and
            // the list stays as it was.
            if (!PR_Config.bReleaseVersion)
                Debug.Log(www.error);
        }

        return 0;
    }
}
