/*
 * Displays the details of a single gift. Show(gift) stores the gift and writes its name, its price
 * with a "Ks" suffix, and its gift code into three text fields.
 */
using Newtonsoft.Json.Linq;
using AldaRex;
using UnityEngine;
using UnityEngine.UI;
public class Box_GiftDetails : HUDBox
{
    private static Box_GiftDetails s_Instance = null;

    /// <summary>
    /// Returns the cached scene instance, finding it on first use. It is null, after a log line, if
    /// none exists.
    /// </summary>
    public static Box_GiftDetails instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_GiftDetails)) as Box_GiftDetails;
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
    public FontSelector txtName;
    public FontSelector txtPrice;
    public FontSelector txtCode;

    private PR_Gift gift;

    public void Show(PR_Gift gift)
    {
        base.Show();
        this.gift = gift;
        txtName.SetText(gift.name.ToString(), false, ELanguage.None, false);
        // For example, an amount of 1000 displays as "1000Ks".
        txtPrice.SetText(gift.amount.ToString()+"Ks", false, ELanguage.None, false);
        // Each field is converted with ToString, so a null name or gift_code on the passed gift
        // would throw here.
        txtCode.SetText(gift.gift_code.ToString(), false, ELanguage.None, false);
    }
}
