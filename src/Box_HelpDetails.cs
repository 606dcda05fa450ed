/*
 * Displays one help entry's title and description. Going back hides the box and has the main menu
 * manager reopen the help list.
 */
using UnityEngine;

public class Box_HelpDetails : HUDBox
{
    public FontSelector                                txtTitle;
    public FontSelector                                txtDescription;

    private static Box_HelpDetails                     s_Instance = null;

    public static Box_HelpDetails instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_HelpDetails)) as Box_HelpDetails;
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
    /// myHelpItem is dereferenced directly, so it must not be null. The box is shown before its
    /// texts are filled.
    /// </summary>
    public void Show(PR_HelpItem myHelpItem)
    {
        base.Show();

        txtTitle.SetText(myHelpItem.title);

        txtDescription.SetText(myHelpItem.description);
    }

    /// <summary>
    /// The base back handler is not called here: back only hides the box and reopens the help menu.
    /// </summary>
    protected override void onBack()
    {
        Hide();

        MainMenuManager.instance.CreateBox(MenuType.HelpMenu);
    }
}
