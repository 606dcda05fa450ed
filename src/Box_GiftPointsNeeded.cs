/*
 * Tells the player how far they are from a gift's requirement. Show(gift) fills a localised
 * description with the required amount. It then shows the player's credits and their gift_points
 * from custom data, each as a fraction of that same required amount.
 */
using Newtonsoft.Json.Linq;
using AldaRex;
using UnityEngine;
using UnityEngine.UI;
public class Box_GiftPointsNeeded : HUDBox
{
    private static Box_GiftPointsNeeded s_Instance = null;

    /// <summary>
    /// Returns the cached scene instance, finding it on first use. It is null, after a log line, if
    /// none exists.
    /// </summary>
    public static Box_GiftPointsNeeded instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_GiftPointsNeeded)) as Box_GiftPointsNeeded;
                if (s_Instance == null)
                {
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }
    public FontSelector txtDesc;
    public FontSelector txtCoins;
    public FontSelector txtGifts;

    public void Show(PR_Gift gift)
    {
        base.Show();

        // The localised text is used as a format string, with required_credits substituted as
        // argument {0}.
        string desc = string.Format(Localisation.instance.GetText("ID_ClaimableMinimumAmount"),gift.required_credits);
        txtDesc.SetText(desc,false,ELanguage.None,false);

        // For example, with 1200 credits and 5000 required, this shows "1200 / 5000".
        txtCoins.SetText(string.Format("{0} / {1}", GlobalVariables.Player.credits, gift.required_credits), false, ELanguage.None, false);

        // gift_points is read from the player's custom data by ParseInt, and it is compared
        // against the same required_credits figure as the coins line.
        txtGifts.SetText(string.Format("{0} / {1}", PR_Utility.ParseInt(GlobalVariables.Player.custom_data, "gift_points"), gift.required_credits), false, ELanguage.None, false);
    }


}
