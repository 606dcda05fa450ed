/*
 * Lets the player claim a phone-bill reward. Show(reward) picks the icon for the bill amount and
 * stores the reward. onClaim does a basic check on the entered number and, if it passes, sends the
 * claim. callbackRequestGift then reports the result and closes the box on success.
 */
using System;
using Newtonsoft.Json.Linq;
using AldaRex;
using UnityEngine;
using UnityEngine.UI;

public class Box_ClaimRewardPhoneBill : HUDBox
{
    private static Box_ClaimRewardPhoneBill s_Instance = null;

    public static Box_ClaimRewardPhoneBill instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_ClaimRewardPhoneBill)) as Box_ClaimRewardPhoneBill;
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

    public Image imgIcon;
    public Sprite spriteBill1000;
    public Sprite spriteBill3000;
    public Sprite spriteBill5000;
    public InputField inputPhNo;
    public FontSelector txtPhBill;
    public UI_Button btnClaim;

    /// <summary>
    /// Set by Show(reward) and read by onClaim, so Show(reward) must run before the claim button is
    /// used.
    /// </summary>
    private PR_Reward reward;

    protected override void Started()
    {
        base.Started();
        // The handler is named by string, so it must match the onClaim method below.
        btnClaim.AddEventListener(gameObject, "onClaim", "onSelectionChanged");
    }

    public void Show(PR_Reward reward)
    {
        base.Show();

        // Only 1000, 3000 and 5000 have icons. Any other amount leaves whatever sprite the image
        // already had.
        switch (reward.ph_bill_amount)
        {
            case 1000:
                imgIcon.sprite = spriteBill1000;
                break;
            case 3000:
                imgIcon.sprite = spriteBill3000;
                break;
            case 5000:
                imgIcon.sprite = spriteBill5000;
                break;
        }
        this.reward = reward;
        // For example, an amount of 3000 displays as "3000 MMK".
        txtPhBill.Text = reward.ph_bill_amount + " MMK";
    }

    void onClaim()
    {
        string phNoString = inputPhNo.text;

        // Rejects input shorter than 8 characters or input with no "09" anywhere in it. For
        // example, "0912345" (7 characters) is rejected, while "091234567" passes.
        if(phNoString.Length < 8 || !phNoString.Contains("09"))
        {
            ToastBox.instance.Show("ID_InvalidPhoneNum", true);
            return;
        }

        BusyIndicatorBox.instance.Show();
        PR_Reward.ClaimRewardPhoneBill(reward.my_id, inputPhNo.text, callbackRequestGift);
    }

    /// <summary>
    /// Always returns 0. The response is parsed as a JSON object, and its top-level "code" decides
    /// the outcome.
    /// </summary>
    int callbackRequestGift(WWW www)
    {

        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {

            JObject jData = JObject.Parse(www.text);
            int code = -1;

            code = PR_Utility.ParseInt(jData, "code");

            if (code == PR_Resource.HTTP_OK)
            {
                string title = Localisation.instance.GetText("ID_Warning");
                // The phone number is read again from the input field at reply time, so the
                // message shows the field's current text.
                string message = string.Format(Localisation.instance.GetText("ID_BillRequestCompleted"), inputPhNo.text);
                UI_MessageBox.instance.Show(gameObject, title, message, MessageBoxType.OK, -1, false);
                // The box closes only on success. On failure it stays open so the player can
                // retry.
                Hide();
            }
            else
            {

                // On a non-OK code, the raw response text is shown as the message.
                UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            // When the request itself failed, only the localisation keys for a connection error
            // are shown.
            UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);

        }

        return 0;
    }
}
