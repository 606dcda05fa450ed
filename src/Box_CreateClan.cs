/*
 * Builds and submits the new-clan form. Show displays the player's credits and gems and the
 * creation cost. The logo is picked in Box_ChooseClanLogo and comes back through the
 * onClanLogoChanged event, and the name of the chosen sprite is what gets sent. onCreate checks
 * that a name was typed and then sends the request. On success, callbackClan hides this box, shows
 * Box_ClanMy and broadcasts "OnClanCreated" so that the clan panel loads the new clan.
 */
using System.Collections;
using UnityEngine;
using AldaRex;
using UnityEngine.UI;

public class Box_CreateClan : HUDBox
{
    private static Box_CreateClan s_Instance = null;
    
    
    public static Box_CreateClan instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_CreateClan)) as Box_CreateClan;
                
                if (s_Instance == null)
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }
            return s_Instance;
        }
    }
    
    void OnApplicationQuit ()
    {
        s_Instance = null;
    }
    
    public Image                imgIcon;
    
    public InputField           inputFieldName;
    public InputField           inputFieldDesc;
    
    public FontSelector         txtGems;
    
    public FontSelector         txtMyCoins;
    public FontSelector         txtMyGems;
    
    public UI_Button            btnCreate;
    public UI_Button            btnChooseLogo;
    
    /// <summary>
    /// requiredCredits is the cost sent with the create request and shown in txtGems. bIsCredits is
    /// passed to the request as its boolean argument.
    /// </summary>
    public int                  requiredCredits;
    public bool                 bIsCredits = false;
    
    protected override void Started()
    {
        base.Started();
        
        btnCreate.AddEventListener(gameObject, "onCreate", "onSelectionChanged");
        btnChooseLogo.AddEventListener(gameObject, "onChooseLogo", "onSelectionChanged");
    }
    
    protected override void OnScriptEnable ()
    {
        base.OnScriptEnable();
        
        // The event is subscribed only while the script is enabled and removed again in
        // OnScriptDisable.
        PR_Events.onClanLogoChanged += onClanLogoChanged;
    }
    
    protected override void OnScriptDisable ()
    {
        base.OnScriptDisable();
        
        PR_Events.onClanLogoChanged -= onClanLogoChanged;
    }
    
    protected void onClanLogoChanged (Sprite newLogo)
    {
        imgIcon.sprite = newLogo;
    }
    
    /// <summary>
    /// base.onBack runs first and then Box_MoreProfile is shown.
    /// </summary>
    protected override void onBack ()
    {
        base.onBack();
        
        Box_MoreProfile.instance.Show();
    }
    
    public override void Show ()
    {
        base.Show();

        txtMyCoins.SetText(MyUtility.toShortCurrency(GlobalVariables.Player.credits));
        txtMyGems.SetText (MyUtility.toShortCurrency(GlobalVariables.Player.gems));
        
        Debug.Log ("Showing clan creating box");
        txtGems.SetText(requiredCredits.ToString());
    }
    
    private void onCreate ()
    {
        // An empty name stops the request before the busy indicator appears, so no Hide is needed
        // on this path.
        if (string.IsNullOrEmpty(inputFieldName.text))
        {
            UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_NeedToTypeClanName", 
                MessageBoxType.OK, -1, true);
            return;
        }
        
        BusyIndicatorBox.instance.ShowWithoutBackground();
        
        // The two calls differ only in the boolean argument, and in each branch that argument
        // equals bIsCredits.
        if (bIsCredits)
        {
            // imgIcon.sprite.name is sent as the logo, so the image must hold a sprite when Create
            // is pressed.
            PR_Clan.CreateNewClan(inputFieldName.text, inputFieldDesc.text, 
                               imgIcon.sprite.name, requiredCredits, true,
                               callbackClan);
        }
        else
        {
            PR_Clan.CreateNewClan(inputFieldName.text, inputFieldDesc.text, 
                               imgIcon.sprite.name, requiredCredits, false,
                               callbackClan);
        }
        
    }
    
    private void onChooseLogo ()
    {
        // This box is hidden before the logo chooser opens. The chosen sprite then arrives through
        // onClanLogoChanged.
        Hide();
        Box_ChooseClanLogo.instance.Show();
    }
    
    /// <summary>
    /// This is the only callback here that parses into a Hashtable.
    /// </summary>
    private int callbackClan (WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            int error_code;
            
            Hashtable retVal = PR_Resource.LoadData(www.text, out error_code);
            if (error_code == PR_Resource.HTTP_OK)
            {
                // Each branch hides the busy indicator itself, because the indicator shown in
                // onCreate has to go away on every outcome.
                BusyIndicatorBox.instance.Hide();
                
                // Only the name field is cleared; the description keeps its text.
                inputFieldName.text = string.Empty;
                
                UI_MessageBox.instance.Show(gameObject, "ID_Successful", "ID_ClanCreated", 
                    MessageBoxType.OK, -1, true);

                Hide();
                
                // Box_ClanMy.OnClanCreated fetches only while its GameObject is active, so the
                // panel is shown before the message is sent.
                Box_ClanMy.instance.Show();
                Messenger<bool>.Invoke("OnClanCreated", true);
            }
            else
            {
                BusyIndicatorBox.instance.Hide();
                
                UI_MessageBox.instance.Show(gameObject, "Error", www.text, 
                    MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            BusyIndicatorBox.instance.Hide();
            
            UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", 
                MessageBoxType.OK, -1, true);
        }

        return 0;
    }
}
