/*
 * Level-up popup with an icon and a description field. Show adds nothing to the base show, so the
 * icon and text keep whatever they were set to in the scene or by the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class Box_LevelUp : HUDBox
{
    public Image                                       imgIcon;
    public FontSelector                                txtDesc;

    private static Box_LevelUp                         s_Instance = null;

    public static Box_LevelUp instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_LevelUp)) as Box_LevelUp;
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
    }
}
