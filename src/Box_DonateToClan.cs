/*
 * Lets the player donate gems and credits to the clan in steps of offsetValue (500). Show sets
 * each slider's range from the player's balance, capped at 5000. The slider handlers write step ×
 * 500 into the input fields. onDonate parses those fields, rejects a donation of nothing, and
 * sends the rest. callbackDonate fires PR_Events.FireClanInfoUpdated so that Box_ClanMy redraws or
 * refetches the clan.
 */
using UnityEngine;
using UnityEngine.UI;

using AldaRex;
using Newtonsoft.Json.Linq;

public class Box_DonateToClan : HUDBox
{
    private static Box_DonateToClan s_Instance = null;
    
    
    public static Box_DonateToClan instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_DonateToClan)) as Box_DonateToClan;
                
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

    //offset value
    int             offsetValue = 500;
    
    public InputField   inputFieldGems;
    public InputField   inputFieldCredits;
    public UI_Slider    sliderGems;
    public UI_Slider    sliderCoins;
    public UI_Button    btnDonate;
    
    public override void Show()
    {
        //initialise the data
        base.Show();
        
        // Integer division turns the capped balance into a number of slider steps. For example,
        // 3700 gems gives 3700 / 500 = 7 steps, so at most 3500 can be chosen. 9000 gems is capped
        // to 5000 and gives 10 steps. Anything under 500 gives a maximum of 0.
        int gemsMax = (int) PR_Player.Player.gems;
        if (gemsMax > 5000)
            gemsMax = 5000;
        
        //because we are using an offset value
        sliderGems.slider.minValue = 0;
        sliderGems.slider.maxValue = gemsMax / offsetValue;
        sliderGems.slider.value = 0;
        
        int coinsMax = (int) PR_Player.Player.credits;
        if (coinsMax > 5000)
            coinsMax = 5000;
        
        //because we are using an offset value
        sliderCoins.slider.minValue = 0;
        sliderCoins.slider.maxValue = coinsMax / offsetValue;
        sliderCoins.slider.value = 0;
    }
    
    protected override void Started()
    {
        base.Started();
        
        btnDonate.AddEventListener(gameObject, "onDonate", "onSelectionChanged");
        sliderGems.AddEventListener(gameObject, "onSliderGemsChanged");
        sliderCoins.AddEventListener(gameObject, "onSliderCreditsChanged");
    }
    #region message handling
    private void onDonate ()
    {
        // The indicator is hidden again on the empty-donation path below, and otherwise by
        // callbackDonate.
        BusyIndicatorBox.instance.Show();
        
        // The sliders only ever write multiples of offsetValue into the fields; a field no slider
        // has written yet (empty) counts as 0.
        int credits, gems;
        int.TryParse(inputFieldCredits.text, out credits);
        int.TryParse(inputFieldGems.text, out gems);

        if (credits == 0 && gems == 0)
        {
            BusyIndicatorBox.instance.Hide();

            UI_MessageBox.instance.Show(gameObject, "Warning", "You need to donate credits or gems!",
                MessageBoxType.OK, -1, false);

            return;
        }
        
        PR_Clan.DonateToClan(credits, gems, callbackDonate);
    }
    
    private void onSliderGemsChanged (float val)
    {
        // The cast applies to val before the multiplication, so a slider value of 3 writes "1500".
        inputFieldGems.text = ((int) val * offsetValue).ToString();
    }
    
    private void onSliderCreditsChanged (float val)
    {
        inputFieldCredits.text = ((int) val * offsetValue).ToString();
    }
    #endregion
    
    #region callbacks
    /// <summary>
    /// On success the parsed clan is broadcast before this box is hidden, and
    /// Box_ClanMy.onClanInfoUpdated either draws it or refetches it when logo_type is empty. On a
    /// server or connection error the box stays open, so the player can try again.
    /// </summary>
    private int callbackDonate (WWW www)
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
                
                PR_Events.FireClanInfoUpdated(clan);
                
                UI_MessageBox.instance.Show(gameObject, "ID_Successful", "ID_ClanDonateSuccessful", 
                    MessageBoxType.OK, (int)ClanMessageCode.DonateSucessful, true);

                Hide();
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
}
