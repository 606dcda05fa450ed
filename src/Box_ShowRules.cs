/*
 * Shows a rules panel whose four toggles each set a pair of localisation keys, one for the title
 * and one for the rules text. Show turns on the Texas Poker toggle and hides the KoeMee toggle. It
 * then calls onTexasPoker directly, so the text matches the selected toggle without waiting for a
 * toggle event.
 */
using AldaRex;
using UnityEngine;
using UnityEngine.UI;

public class Box_ShowRules : HUDBox
{
    public FontSelector txtTitle;

	public FontSelector txtRules;

	public UI_ToggleButton toggleTexasPoker;
	public UI_ToggleButton toggleTwentyOne;
	public UI_ToggleButton toggleBuGyi;
    public UI_ToggleButton toggleKoeMee;

    #region " Singleton "
    private static Box_ShowRules s_Instance = null;

	public static Box_ShowRules instance
	{
		get
		{
			// lazy initialization
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_ShowRules)) as Box_ShowRules;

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
	#endregion

	protected override void Started()
	{
		base.Started();

		// Each toggle reports only its own event name.
		toggleTexasPoker.AddEventListener(gameObject, "onTexasPoker");
		toggleTwentyOne.AddEventListener(gameObject, "onTwentyOne");
		toggleBuGyi.AddEventListener(gameObject, "onBuGyi");
		toggleKoeMee.AddEventListener(gameObject, "onKoeMee");
	}

	public override void Show()
	{
		base.Show();

		toggleTexasPoker.ToggleOnOff(true);

        toggleKoeMee.gameObject.SetActive(false);
        
        onTexasPoker();
	}

	void onTexasPoker()
	{
		txtTitle.SetText("ID_Poker");
		txtRules.SetText("ID_Rules_TexasPoker");
	}

	void onTwentyOne()
	{
		txtTitle.SetText("ID_TwentyOne");
		txtRules.SetText("ID_Rules_TwentyOne");
	}

	void onBuGyi()
	{
		txtTitle.SetText("ID_BuGyee");
		txtRules.SetText("ID_Rules_BuGyi");
	}

	void onKoeMee()
	{
		txtTitle.SetText("ID_KoeMee");
		txtRules.SetText("ID_Rules_KoeMee");
	}
}
