using UnityEngine;

/// <summary>
/// A full screen of the game's UI framework (main menu, rooms, leaderboards, ...). MainMenuManager (or
/// IngameMenuManager) creates one at a time: on its first frame it runs Started (wiring its buttons)
/// and then SetupMenu, which shows it; bActive turns true once it has come up. DestroyMenu hides it
/// and removes it. OnScriptEnable/OnScriptDisable follow the object's enabling.
/// </summary>
public class Menu : MonoBehaviour
{
	// the screen's root: input is blocked through it while it is not shown
	public CanvasGroup panel;

	// true from shortly after the menu is shown (its show time) until it is hidden
	protected bool bActive = false;

	// how long the menu takes to come up before it takes input
	protected float fShowTime = 0.3f;

	void Start()
	{
		Started();
		SetupMenu();
	}

	void OnEnable()
	{
		OnScriptEnable();
	}

	void OnDisable()
	{
		OnScriptDisable();
	}

	protected virtual void Started()
	{
	}

	public virtual void SetupMenu()
	{
		Show();
		Invoke("SetActive", fShowTime);
	}

	void SetActive()
	{
		bActive = true;
	}

	public virtual void Show()
	{
		if (panel != null)
		{
			panel.alpha = 1f;
			panel.interactable = true;
			panel.blocksRaycasts = true;
		}
	}

	public virtual void Hide()
	{
		bActive = false;
		CancelInvoke("SetActive");
		if (panel != null)
		{
			panel.alpha = 0f;
			panel.interactable = false;
			panel.blocksRaycasts = false;
		}
	}

	public virtual void DestroyMenu()
	{
		Destroy(gameObject);
		Hide();
	}

	protected virtual void OnScriptEnable()
	{
	}

	protected virtual void OnScriptDisable()
	{
	}

	// the phone's back key
	protected virtual void onBack()
	{
	}

	void Update()
	{
		if (bActive && Input.GetKeyDown(KeyCode.Escape))
		{
			onBack();
		}
	}
}
