/*
 * Lets the player convert account coins into gems in steps of 100 coins. Show reads the rate from
 * MyConfigurationsManager, sets the slider range from the player's credits and fills the labels.
 * Moving the slider calls onSliderChanged, which previews both amounts. The exchange button's
 * onExchange sends the request through PR_Player.ExchangeCreditsToGems, and callbackExchange
 * reports the result in a message box, with a busy indicator shown in between.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using AldaRex;

public class Box_ExchangeWithGems : HUDBox 
{
    public Text txtCoins;
    public Text txtGems;
    public Text txtExchangeRate;
    public UI_Slider slider;
    public UI_Button btnExchange;
    
    private float m_exchangeRate = 1;

    private static Box_ExchangeWithGems _instance = null;
    
    /// <summary>
    /// Looks the box up in the scene on first use and caches it; if none exists it logs a message
    /// and returns null.
    /// </summary>
    public static Box_ExchangeWithGems instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType(typeof(Box_ExchangeWithGems)) as Box_ExchangeWithGems;
                if (_instance == null)
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }
            return _instance;
        }
    }

    public static Box_ExchangeWithGems Instance
    {
        get { return instance; }
    }
    void OnApplicationQuit()
    {
        _instance = null;
    }

    protected override void Started()
    {
        base.Started();
        
		btnExchange.AddEventListener(this.gameObject, "onExchange", "onSelectionChanged");
        slider.AddEventListener(this.gameObject,"onSliderChanged");
    }

    public override void Show()
    {
        base.Show();
        
        m_exchangeRate = MyConfigurationsManager.instance.GetExchangeRateFromCoinsToGems();
        
        if (PR_Player.Current.credits < 10)
        {
            UI_MessageBox.instance.Show(this.gameObject,
                                        "Warning!",
                                        "You need at least 10$ in your account in order to to exchange with gems",
                                        MessageBoxType.OK,-1,false);
            this.Hide();
        }


        slider.slider.minValue = 1;
        int maxCredits = (int)PR_Player.Current.credits;
        maxCredits = Mathf.Clamp(maxCredits, 1, 4000);
        // Each slider step stands for 100 coins, and integer division drops the rest: 2550 credits
        // give a maximum of 25 steps, and the clamp caps it at 40 steps for 4000 or more credits.
        slider.slider.maxValue = maxCredits/100;
        slider.slider.value = 1;
        
        // With a rate of 0.5 this reads 10 coins = 5 gems.
        txtExchangeRate.text = "Exchange Rate 10 coins = " + m_exchangeRate * 10 + " gems";
        onSliderChanged(slider.slider.value);
    }

    void onSliderChanged(float val)
    {
        // The cast binds to val before the multiply, so a value of 3 shows 300 coins; gems are
        // truncated to a whole number, so at rate 0.25 a value of 3 shows 75.
        txtCoins.text = ((int)val*100).ToString();
        txtGems.text = ((int)(val * 100 * m_exchangeRate)).ToString();
    }

    public void onExchange()
    {
        this.Hide();
        
        BusyIndicatorBox.instance.Show();
       
        // The amount comes from the wrapper's value, cast to long and then multiplied by 100 as in
        // the preview. The box is hidden first, so only the callback's message box reports the
        // result.
        PR_Player.ExchangeCreditsToGems((long)slider.value*100,m_exchangeRate,callbackExchange);
    }


    /// <summary>
    /// Hides the busy indicator, then shows success only when the response parses with the OK code.
    /// A non-OK code shows the raw response text, and a transport error shows the error string; the
    /// return value is always 0.
    /// </summary>
    protected int callbackExchange(WWW www)
    {
        BusyIndicatorBox.instance.Hide(); 
        
        if (string.IsNullOrEmpty(www.error))
        {
            int responseCode = -1;
            Hashtable response = PR_Resource.LoadData(www.text, out responseCode);
            if (responseCode == PR_Resource.HTTP_OK)
            {
                UI_MessageBox.instance.Show(null,
                    "Successful",
                    "We've successfully exchanged the coins to the gems!",
                    MessageBoxType.OK,-1,false);
                
            }
            else // Other than OK
            {
                UI_MessageBox.instance.Show(null,
                    "Error",
                    www.text,
                    MessageBoxType.OK,-1,false);
            }
        }
        else // Server or connection problems
        {
             UI_MessageBox.instance.Show(null,
                    "Error",
                    www.error,
                    MessageBoxType.OK,-1,false);
        }
        return 0;

    }

}
