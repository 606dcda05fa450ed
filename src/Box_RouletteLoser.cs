/*
 * Roulette loss popup. It shows, plays the lost sound at the world origin and hides itself after
 * 2.5 seconds.
 */
using UnityEngine;

public class Box_RouletteLoser : HUDBox
{        
    private static Box_RouletteLoser                   s_Instance = null;

    public static Box_RouletteLoser instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_RouletteLoser)) as Box_RouletteLoser;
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
        
    public override void Show()
    {
        base.Show();

        SoundManager.instance.PlaySFX(SFXType.SFX_Lost, Vector3.zero);

        // Hide is invoked by name. Showing again within 2.5 seconds leaves the earlier call
        // pending, so the box may close early.
        Invoke("Hide", 2.5f);
    }

    public override void Hide()
    {
        base.Hide();

    }
}
