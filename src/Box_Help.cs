/*
 * Runs the in-game help panel and picks a rules picture for the current game type. Show and
 * Show_AllIns share one sprite, while TexasPoker and Slot each have their own. Any other type
 * hides the picture. Going back hides the panel and asks the in-game menu manager to open the HUD
 * menu. Like the other boxes in this document, the panel is reached through a static instance that
 * is looked up in the scene on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class Box_Help : HUDBox
{
    public Sprite                                      ruleShow;
    public Sprite                                      ruleTexasPoker;
    public Sprite                                      ruleSlot;
    public Image                                       imgRule;
    public FontSelector                                txtTitle;
    public FontSelector                                txtDescription;
    public ContentSizeTopper                           contentSizeTopper;
    private bool                                       bInitialised = false;

    private static Box_Help                            s_Instance = null;

    /// <summary>
    /// On first use this finds an active Box_Help in the scene and caches it. If none exists it
    /// logs and returns null, and every later call searches again until one is found.
    /// </summary>
    public static Box_Help instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_Help)) as Box_Help;
                if (s_Instance == null)
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Dropping the cached reference at quit makes the next lookup search the scene again.
    /// </summary>
    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    protected override void Started()
    {
    }

    public override void Show()
    {
        base.Show();

        // This check lists the same four types as the switch below, so a sprite is always assigned
        // once past it. A type added to one list must also be added to the other.
        if (GlobalVariables.gameType != GameType.Show && GlobalVariables.gameType != GameType.Show_AllIns && GlobalVariables.gameType != GameType.TexasPoker && GlobalVariables.gameType != GameType.Slot)
        {
            imgRule.gameObject.SetActive(false);
            return;
        }
        else
        {
            imgRule.gameObject.SetActive(true);
            switch(GlobalVariables.gameType)
            {
                case GameType.Slot:
                    imgRule.sprite = ruleSlot;
                    break;
                case GameType.Show:
                    imgRule.sprite = ruleShow;
                    break;
                case GameType.Show_AllIns:
                    imgRule.sprite = ruleShow;
                    break;
                case GameType.TexasPoker:
                    imgRule.sprite = ruleTexasPoker;
                    break;
            }
        }
    }

    void ChangeSize()
    {
        contentSizeTopper.AssignPosition(true);
    }

    protected override void onBack()
    {
        base.onBack();

        Hide();

        IngameMenuManager.instance.CreateBox(IngameMenuType.HUDMenu);
    }
}
