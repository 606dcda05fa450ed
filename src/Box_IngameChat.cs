/*
 * Runs chat inside a Photon room. Typed text is captured when editing ends and checked for bad
 * words by WordUtility, then onSend broadcasts it to the whole room through SendMessageRPC. onSend
 * also stores it on the server under the locale, game type and lowercased room name, and shows it
 * above the player's avatar. Every client, the sender included, adds messages to the adapter only
 * inside SendMessageRPC. RetrieveHistory loads stored messages for the room; the bHistoryReceived
 * flag means that happens only once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using DalroMex.UI;

using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

using AldaRex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Box_IngameChat : BottomTabBox
{
    private static Box_IngameChat s_Instance = null;

    public UI_Button btnSubmit;
    public UI_Button btnSticker;
    public UI_UnityInputField inputField;
    public Adapter_OSAChat adapterChat;
    public PhotonView photonView;

    protected bool bHistroyRetrieved = false;
    protected bool bChatFirstTimeReceived = false;
    private bool bHistoryReceived = false;

    public static Box_IngameChat instance
    {
        get
        {
            if(s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_IngameChat)) as Box_IngameChat;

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

        // Ending an edit goes through LockInput to OnEditFinished, which copies the field into
        // curChatMessage. onInputSubmit reads only curChatMessage, so a submit with no finished
        // edit sends nothing.
        inputField.onEndEdit.AddListener(delegate(string a)
        {
            LockInput(inputField);
        });
    }

    public override void Show()
    {
        base.Show();

        bCanSendSticker = true;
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
            curChatMessage = inputField.text;

            onSubmit();
        }
    }

    #region RETRIVEHISTORY
    public void RetrieveHistory()
    {
        // Once a successful reply sets bHistoryReceived, later calls do nothing; ClearHistory
        // empties the adapter but leaves the flag set, so history is not fetched again.
        if (!bHistoryReceived)
        {
            // The room name is lowercased here just as in onSend, so history is looked up under
            // the same key that messages are stored with.
            PR_ChatMessage.GetChatHistroy(PR_Profile.Locale, GlobalVariables.gameType.ToString(), PhotonNetwork.room.Name.ToLower(), 0, 20, callbackChatHistroy);
        }
    }

    public void ClearHistory()
    {
        adapterChat.ResetItems(new List<PR_ChatMessage>());
    }
    #endregion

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

    void onSubmit()
    {
        onInputSubmit(inputField);
    }

    void onSticker()
    {
        Box_Stickers.instance.Show();
    }

    protected bool bCanSendSticker = true;
    
    #region PUBLIC_METHODS
    #endregion
    private void OnStickerSelected(StickerItem stickerItem)
    {
        if (!bActive)
            return;

        Box_Stickers.instance.Hide();

        onSend("sticker", stickerItem.sticker.my_id, PR_Utility.ParseString(stickerItem.sticker.images, "icon_url_300", false));

        bCanSendSticker = false;

        Invoke("ResetSendSticker", 10);
    }

    void ResetSendSticker()
    {
        bCanSendSticker = true;
    }

    void onInputSubmit(UI_UnityInputField inputField)
    {
        if (curChatMessage != string.Empty)
        {
            int badWordLevel = 0;
            string newMessage = WordUtility.ReplaceBadWords(curChatMessage, out badWordLevel);

            // The levels are thresholds. At 3 or more the player is banned and a message box opens
            // with return code -9, which onMessageBoxOKClicked turns into quitting the
            // application. At 1 or 2 only a warning appears. Either way the unfiltered text is
            // logged with "banned" and "private" and is not broadcast. For example, level 2 gives
            // a warning and no send.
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
                // Only messages with level 0 reach onSend, and they use the filtered text returned
                // by ReplaceBadWords.
                onSend(newMessage, string.Empty, string.Empty, PR_Utility.ParseString(GlobalVariables.Player.key_value_data, "badge_url", false));
            }
        }
    }

    void onMessageBoxOKClicked(int returnedCode)
    {
        if (returnedCode == -9)
        {
            Application.Quit();
        }
    }

    public void onSend(string message, string sticker_id = "", string sticker_url = "", string badge_url = "")
    {
        // Sending needs non-empty text, a PhotonView and a joined room. Stickers pass "sticker" as
        // their text, so they meet the first test.
        if (!string.IsNullOrEmpty(message) && photonView != null && PhotonNetwork.room != null)
        {
            // Text detected as Unicode is converted before it is broadcast, stored and shown on
            // the avatar, so all three get the same string.
            EncodingType encoding = PR_CodeConverter.DetectEncoding(message);

            if (encoding == EncodingType.Unicode)
            {
                message = PR_CodeConverter.ConvertUnicodeToZawgyi(message);
            }

            // The argument order must match SendMessageRPC's parameters (player, sticker_url,
            // badge_url, message). PhotonTargets.All includes the sender, which is how the
            // sender's own message reaches its adapter.
            photonView.RPC(PhotonEnums.RPC.SendMessageRPC, PhotonTargets.All, new object[] { PhotonNetwork.player, sticker_url, badge_url, message });

            PR_ChatMessage.Create(PR_Profile.Locale, GlobalVariables.gameType.ToString(), PhotonNetwork.room.Name.ToLower(), message, sticker_id, sticker_url);

            inputField.text = string.Empty;

            // Clearing curChatMessage keeps a later submit from sending the same text again.
            curChatMessage = string.Empty;

            AvaterManager.instance.myAvater.ShowChatMessage(message, sticker_id, sticker_url);

            Box_MyAvater.instance.ShowChatMessage(message, sticker_id, sticker_url);

            Box_BottomBar.instance.GoBackToMain();
        }
    }

    #region PUNRPC
    [PunRPC]
    protected virtual void SendMessageRPC(PhotonPlayer player, string sticker_url, string badge_url, string message)
    {
        // The sender's ids come from the Photon player's custom properties, not from the RPC
        // arguments.
        string userID = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.UserID);
        string playerID = PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.PlayerID);

        // Messages from blocked users are dropped on this client only; other clients still show
        // them.
        if(!PR_User.IsBlocked(userID))
        {
            PR_ChatMessage newMessage = new PR_ChatMessage();

            newMessage.player_id = playerID;
            newMessage.player_name = player.NickName;
            newMessage.sticker_url = sticker_url;
            newMessage.message = message;

            // The timestamps come from the receiving client's clock, not from the sender's.
            newMessage.created_at = System.DateTime.Now;
            newMessage.updated_at = System.DateTime.Now;

            // add an item to the data
            adapterChat.AddItem(newMessage);

            adapterChat.ScrollToLast();
        }
    }
    #endregion

    protected int callbackChatHistroy(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            int statusCode = -1;
            JArray jArr = PR_Resource.LoadJDataArray(www.text, out statusCode);

            if (statusCode == PR_Resource.HTTP_OK)
            {
                // Both flags are set only on HTTP_OK, so a failed request leaves bHistoryReceived
                // false and RetrieveHistory can try again.
                bHistoryReceived = true;
                bChatFirstTimeReceived = true;

                List<PR_ChatMessage> newItems = new List<PR_ChatMessage>();

                foreach(JObject obj in jArr)
                {
                    PR_ChatMessage newMessage = new PR_ChatMessage(obj);

                    newItems.Add(newMessage);
                }

                // History is sorted locally by SortByDateHelper before it is handed to the
                // adapter.
                newItems.Sort(new SortByDateHelper());

                adapterChat.CreateItems(newItems);
                adapterChat.ScrollToLast();
            }
        }
        else
        {
            if(!PR_Config.bReleaseVersion)
                Debug.Log(www.error);
        }

        return 0;
    }
}
