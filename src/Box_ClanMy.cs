/*
 * Runs the player's own clan panel. A clan-info request is made on refresh, after a clan is
 * created, or when an updated clan arrives with an empty logo_type. The reply fills the header,
 * shows either the owner buttons or the member button, and fetches the chat history if the clan is
 * active. Donate opens another box and Distribute sends its request at once. Leave and Destroy
 * first raise OK/Cancel boxes tagged with ClanMessageCode values, and onMessageBoxOKClicked checks
 * those same codes before sending the request. The inherited _data list holds the chat messages,
 * and scroller.ReloadData redraws them after each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using AldaRex;

using Newtonsoft.Json.Linq;

using UnityEngine.UI;

public class Box_ClanMy : DashboardBox
{
    /// <summary>
    /// Cached scene instance, filled lazily by the instance getter and cleared in
    /// OnApplicationQuit.
    /// </summary>
    private static Box_ClanMy s_Instance = null;
    
    
    /// <summary>
    /// The first access searches the scene with FindObjectOfType and later accesses return the
    /// cached value. If no Box_ClanMy exists, the getter logs a message and returns null, and
    /// because the cache is still null the search runs again on the next access.
    /// </summary>
    public static Box_ClanMy instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_ClanMy)) as Box_ClanMy;
                
                if (s_Instance == null)
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }
            return s_Instance;
        }
    }
    
    /// <summary>
    /// Drops the cached reference on quit, so a later lookup searches the scene again instead of
    /// reusing this component.
    /// </summary>
    void OnApplicationQuit ()
    {
        s_Instance = null;
    }
    
    public Image                imgIcon;
    
    public FontSelector         txtCredits;
    public FontSelector         txtGems;
    
    public Text                 txtName;
    public Text                 txtDescription;
    public Text                 txtMembers;
    public Text                 txtOnline;
    
    public InputField           InputFieldMessage;
    
    public UI_Button            btnDonate;
    public UI_Button            btnDistribute;
    public UI_Button            btnDestroyClan;
    public UI_Button            btnLeave;
    public UI_Button            btnSendMessage;
    
    
    /// <summary>
    /// The handlers are named by string, so each string must match a private method below; renaming
    /// a method without changing its string breaks that button's wiring without a compile error.
    /// </summary>
    void Start ()
    {
        btnDonate.AddEventListener(gameObject, "onDonate", "onSelectionChanged");
        btnDistribute.AddEventListener(gameObject, "onDistribute", "onSelectionChanged");
        btnDestroyClan.AddEventListener(gameObject, "onDestroyClan", "onSelectionChanged");
        btnLeave.AddEventListener(gameObject, "onLeave", "onSelectionChanged");
        btnSendMessage.AddEventListener(gameObject, "onSendMessage", "onSelectionChanged");
    }
    //simple method to refresh your  Box
    protected override void onRefresh()
    {
        // bCanInitialise is inherited, and while it is false a refresh does nothing at all,
        // including no server request.
        if (!bCanInitialise)
            return;
        //show busy indicator
        if (GlobalVariables.Player != null && GlobalVariables.Player.clan_id != string.Empty)
        {
            // The busy indicator shown here is hidden in callbackRequests, whatever the outcome.
            BusyIndicatorBox.instance.Show();
            //request the list
            PR_Clan.GetClanInfo(callbackRequests);
        }
        
    }
    
    /// <summary>
    /// These subscriptions are paired with the removals in OnScriptDisable, so the two methods must
    /// stay symmetric.
    /// </summary>
    protected override void OnScriptEnable ()
    {
        Messenger<bool>.AddListener ("OnClanCreated", OnClanCreated);
        PR_Events.onClanInfoUpdated += onClanInfoUpdated;
    }
    
    protected override void OnScriptDisable ()
    {
        Messenger<bool>.RemoveListener ("OnClanCreated", OnClanCreated);
        PR_Events.onClanInfoUpdated -= onClanInfoUpdated;
    }
    
    /// <summary>
    /// Box_CreateClan sends this message after a successful creation. The box refetches only if its
    /// own GameObject is active (activeSelf), so an inactive box ignores the message.
    /// </summary>
    private void OnClanCreated (bool val)
    {
        if (gameObject.activeSelf)
        {
            BusyIndicatorBox.instance.Show();
            PR_Clan.GetClanInfo(callbackRequests);
        }
    }
    
    /// <summary>
    /// This is reached, for example, after Box_DonateToClan fires the event with the clan parsed
    /// from a donation reply. An empty logo_type means the passed clan is not drawn; a server fetch
    /// is made instead and callbackRequests draws the result.
    /// </summary>
    private void onClanInfoUpdated (PR_Clan clan)
    {
        if (clan.logo_type == string.Empty)
        {
            PR_Clan.GetClanInfo(callbackRequests);
        }
        else
        {
            InitialiseClan(clan);
        }
    }
    
    /// <summary>
    /// Only the header is filled here; button visibility and the chat list are left as they are.
    /// Example: a clan with 12 members shows "Members : 12".
    /// </summary>
    private void InitialiseClan (PR_Clan clan)
    {
        imgIcon.sprite = IconManager.instance.GetClanLogoFromString(clan.logo_type);
        
        //text fields
        txtName.text = clan.name;
        txtDescription.text = clan.description;
        txtCredits.SetText(clan.credits.ToString());
        txtGems.SetText(clan.gems.ToString());
        txtMembers.text = "Members : " + clan.members.Count.ToString();
    }
    
    #region message handling
    /// <summary>
    /// The donation box reports success through PR_Events.onClanInfoUpdated, and that event reaches
    /// onClanInfoUpdated above.
    /// </summary>
    private void onDonate ()
    {
        Box_DonateToClan.instance.Show();
    }
    
    /// <summary>
    /// The request goes out without any confirmation. The reply carries the updated clan, and
    /// callbackDistribute redraws it.
    /// </summary>
    private void onDistribute ()
    {
        //show the busy indicator
        BusyIndicatorBox.instance.Show();
        
        PR_Clan.DistributeToClanMembers(callbackDistribute);
    }
    
    /// <summary>
    /// Nothing is sent yet. The DestroyClan code passed here is what onMessageBoxOKClicked checks
    /// before it calls PR_Clan.DestroyClan.
    /// </summary>
    private void onDestroyClan ()
    {
        UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_ClanDestroyConfirm", 
            MessageBoxType.OK_CANCEL, (int)ClanMessageCode.DestroyClan, true);
    }
    
    /// <summary>
    /// Same pattern as onDestroyClan, except that the LeftClan code leads onMessageBoxOKClicked to
    /// call PR_Clan.LeaveClan.
    /// </summary>
    private void onLeave ()
    {
        UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_ClanLeftConfirm", 
            MessageBoxType.OK_CANCEL, (int)ClanMessageCode.LeftClan, true);
    }
    
    /// <summary>
    /// The field is cleared only after a successful reply. callbackAddMessage reads
    /// InputFieldMessage.text again to build the local copy of the message, so the copy holds
    /// whatever the field contains when the reply arrives.
    /// </summary>
    private void onSendMessage ()
    {
        if (string.IsNullOrEmpty(InputFieldMessage.text))
        {
            UI_MessageBox.instance.Show(gameObject, "Warning", "You must say something in your message box",
                MessageBoxType.OK, -1, false);
        }
        else
        {
            BusyIndicatorBox.instance.Show();
            PR_Clan.CreateNewClanMessage(InputFieldMessage.text, string.Empty, string.Empty, callbackAddMessage);
        }
    }
    #endregion
    
    #region Request callbacks
    private int callbackRequests (WWW www)
    {
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {
            int errorCode;
            JObject retVal = PR_Resource.LoadJData(www.text, out errorCode);
            if (errorCode == PR_Resource.HTTP_OK)
            {
                // The raw clan JSON is stored on the profile before the clan is parsed and drawn.
                PR_Profile.Clan = retVal.ToString();
                
                PR_Clan clan = new PR_Clan(retVal);

                InitialiseClan(clan);
                
                // Exactly one of the two button sets is visible: the owner gets Distribute and
                // Destroy, and everyone else gets Leave.
                if (PR_Clan.IsPlayerTheOwner)
                {
                    btnLeave.gameObject.SetActive(false);
                    btnDistribute.gameObject.SetActive(true);
                    btnDestroyClan.gameObject.SetActive(true);
                }
                else
                {
                    btnLeave.gameObject.SetActive(true);
                    btnDistribute.gameObject.SetActive(false);
                    btnDestroyClan.gameObject.SetActive(false);
                }

                //request for the messages
                if (clan.active)
                {
                    // The history callback does not touch the busy indicator, because this method
                    // hid it already. If the clan is inactive, no history is requested and _data
                    // keeps its earlier contents.
                    PR_Clan.GetClanMessages(callbackChatHistroy);
                }
                else
                {
                    UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_ClanNotActive", 
                        MessageBoxType.OK, -1, true);
                }
            }
            else
            {
                UI_MessageBox.instance.Show(gameObject, "Error", www.text, 
                    MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", 
                MessageBoxType.OK, (int)ClanMessageCode.RetryConnection, true);
        }

        return 0;
    }

    /// <summary>
    /// On success the sent message is added locally and the history is not refetched, so the new
    /// entry goes to the end of _data whatever the sort order.
    /// </summary>
    private int callbackAddMessage (WWW www)
    {
        //hide busy indicator
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {
            int errorCode;
            JObject retVal = PR_Resource.LoadJData(www.text, out errorCode);
            if (errorCode == PR_Resource.HTTP_OK)
            {
                PR_ChatMessage message = new PR_ChatMessage();

                message.message = InputFieldMessage.text;
                message.fb_id = GlobalVariables.Player.fb_id;
                message.player_name = GlobalVariables.Player.name;

                message.socialType = SocialType.ChatMessage;

                message.CastData();

                _data.Add (message);

                InputFieldMessage.text = string.Empty;

                scroller.ReloadData(1);
            }
            else
            {
                UI_MessageBox.instance.Show(gameObject, "Error", www.text, 
                    MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", 
                MessageBoxType.OK, (int)ClanMessageCode.RetryConnection, true);
        }

        return 0;
    }

    /// <summary>
    /// Only a successful reply changes the list. A non-OK reply is silently ignored, and a
    /// connection error is only logged, and then only in non-release builds.
    /// </summary>
    protected int callbackChatHistroy (WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            int errorCode;
            JArray retVal = PR_Resource.LoadJDataArray(www.text, out errorCode);
            if (errorCode == PR_Resource.HTTP_OK)
            {
                List<PR_ChatMessage> chatMessages = new List<PR_ChatMessage>();

                foreach (JObject jMessage in retVal)
                {
                    PR_ChatMessage chatMessage = new PR_ChatMessage(jMessage);

                    chatMessages.Add (chatMessage);
                }

                // The messages are sorted with SortByDateHelper before being copied in, so _data
                // ends up in that order.
                chatMessages.Sort (new SortByDateHelper());

                // _data is cleared only after the whole array has been turned into messages, so an
                // exception while parsing leaves the old list in place.
                _data.Clear();

                foreach (PR_ChatMessage message in chatMessages)
                {
                    _data.Add (message);
                }

                scroller.ReloadData(0);
            }
        }
        else
        {
            if (!PR_Config.bReleaseVersion)
                Debug.Log(www.error);
        }

        return 0;
    }

    /// <summary>
    /// On success the player is taken to the clan creation box and a success message is shown.
    /// Server and connection errors follow the same pattern as the other callbacks.
    /// </summary>
    private int callbackDestroyClan (WWW www)
    {
        //hide busy indicator
        BusyIndicatorBox.instance.Hide();
        
        if (string.IsNullOrEmpty(www.error))
        {
            int error_code;
            JObject retVal = PR_Resource.LoadJData(www.text, out error_code);
            if (error_code == PR_Resource.HTTP_OK)
            {
                Box_CreateClan.instance.Show();
                
                UI_MessageBox.instance.Show(gameObject, "ID_Successful", "ID_ClanDestroyMessage", 
                    MessageBoxType.OK, -1, true);
            }
            else
            {
                UI_MessageBox.instance.Show(gameObject, "Error", www.text, 
                    MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", 
                MessageBoxType.OK, (int)ClanMessageCode.RetryConnection, true);
        }
        
        return 0;
    }
    
    /// <summary>
    /// Mirrors callbackDestroyClan, with only the success message text differing.
    /// </summary>
    private int callbackLeftClan (WWW www)
    {
        //hide busy indicator
        BusyIndicatorBox.instance.Hide();
        
        if (string.IsNullOrEmpty(www.error))
        {
            int error_code;
            JObject retVal = PR_Resource.LoadJData(www.text, out error_code);
            if (error_code == PR_Resource.HTTP_OK)
            {
                Box_CreateClan.instance.Show();
                
                UI_MessageBox.instance.Show(gameObject, "ID_Successful", "ID_ClanLeftMessage", 
                    MessageBoxType.OK, -1, true);
            }
            else
            {
                UI_MessageBox.instance.Show(gameObject, "Error", www.text,
                    MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", 
                MessageBoxType.OK, (int)ClanMessageCode.RetryConnection, true);
        }
        
        return 0;
    }
    
    /// <summary>
    /// The reply is parsed as the updated clan and redrawn. Unlike callbackRequests, this method
    /// does not store PR_Profile.Clan or change which buttons are visible.
    /// </summary>
    private int callbackDistribute (WWW www)
    {
        //hide busy indicator
        BusyIndicatorBox.instance.Hide();
        
        if (string.IsNullOrEmpty(www.error))
        {
            int error_code;
            JObject retVal = PR_Resource.LoadJData(www.text, out error_code);
            if (error_code == PR_Resource.HTTP_OK)
            {
                PR_Clan clan = new PR_Clan(retVal);

                InitialiseClan(clan);

                UI_MessageBox.instance.Show(gameObject, "ID_Successful", "ID_ClanDistributeMessage", 
                    MessageBoxType.OK, (int)ClanMessageCode.Distribute, true);
            }
            else
            {
                UI_MessageBox.instance.Show(gameObject, "Error", www.text, 
                    MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", 
                MessageBoxType.OK, (int)ClanMessageCode.RetryConnection, true);
        }
        
        return 0;
    }
    #endregion
    
    /// <summary>
    /// Nothing happens while this box is inactive. Only the LeftClan and DestroyClan codes send a
    /// request; any other code (Distribute, RetryConnection, DonateSucessful or -1) does nothing
    /// here.
    /// </summary>
    private void onMessageBoxOKClicked (int returnedCode)
    {
        //if this page or anything else is not showing
        //then don't process this function
        if(!gameObject.activeSelf)
            return;

        if (returnedCode == (int)ClanMessageCode.LeftClan)
        {
            BusyIndicatorBox.instance.Show();
            
            PR_Clan.LeaveClan(callbackLeftClan);
        }
        //clicked to delete
        else if (returnedCode == (int)ClanMessageCode.DestroyClan)
        {
            BusyIndicatorBox.instance.Show();
            
            PR_Clan.DestroyClan(callbackDestroyClan);
        }
    }
}
