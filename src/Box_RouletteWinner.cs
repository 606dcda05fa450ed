/*
 * Roulette win popup. It plays the win and coin-out sounds together, shows the amount won, and
 * hides after three seconds.
 */
using UnityEngine;
using AldaRex;
using UnityEngine.UI;

public class Box_RouletteWinner : HUDBox
{
    public Text                                        txtWinAmount;

    private static Box_RouletteWinner                  s_Instance = null;

    public static Box_RouletteWinner instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_RouletteWinner)) as Box_RouletteWinner;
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

    public void Show(long winningAmount)
    {
        base.Show();

        SoundManager.instance.PlaySFX(SFXType.SFX_Won, Vector3.zero);
        SoundManager.instance.PlaySFX(SFXType.SFX_Slot_CoinOut, Vector3.zero);

        // The amount is written as a plain integer, so 25000 shows as 25000 with no short-currency
        // formatting.
        txtWinAmount.text = winningAmount.ToString();
               
        Invoke("Hide", 3);
    }

    public override void Hide()
    {
        base.Hide();
    }
}
