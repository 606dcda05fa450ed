/*
 * Briefly shows a player's name and points, then hides itself two seconds after Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class Box_PlayerScore : HUDBox
{
    public Image                                       imgIcon;
    public FontSelector                                txtName;
    public FontSelector                                txtPoint;

    private static Box_PlayerScore                     s_Instance = null;

    public static Box_PlayerScore instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_PlayerScore)) as Box_PlayerScore;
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


    /// <summary>
    /// The texts are filled before base.Show so they are already in place when the box appears. The
    /// points are written as a plain integer, so 1500 shows as 1500.
    /// </summary>
    public void Show(Sprite icon, string name, int point)
    {
        txtName.SetText(name, false);
        txtPoint.SetText(point.ToString(), false);

        base.Show();

        // Each call schedules its own Hide, so a second score within two seconds can be hidden
        // early.
        Invoke("Hide", 2);
    }       
}
