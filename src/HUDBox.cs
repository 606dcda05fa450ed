using UnityEngine;

/// <summary>
/// A box (dialog or panel) of the game's UI framework. A box lives in its scene the whole time and is
/// found through its singleton; Show brings it up (bActive) and Hide takes it down. Its back button
/// (btnBack) and the phone's back key call onBack, which hides it. Subclasses hook in through Awaked,
/// Started (the back button is wired just before it, whether or not an override calls the base's),
/// OnScriptEnable and OnScriptDisable.
/// </summary>
public class HUDBox : MonoBehaviour
{
	public UI_Button btnBack;

	// the rows of a list box and its scroller
	protected EnhancedUI.SmallList<AldaRex.PR_Resource> rows = new EnhancedUI.SmallList<AldaRex.PR_Resource>();
	public EnhancedUI.EnhancedScroller.EnhancedScroller scroller;

	// true while the box is shown
	protected bool bActive = false;

	void Awake()
	{
		Awaked();
	}

	void Start()
	{
		if (btnBack != null)
		{
			btnBack.AddEventListener(gameObject, "onBack", "onSelectionChanged");
		}
		Started();
	}

	void OnEnable()
	{
		OnScriptEnable();
	}

	void OnDisable()
	{
		OnScriptDisable();
	}

	void Update()
	{
		if (bActive && Input.GetKeyDown(KeyCode.Escape))
		{
			onBack();
		}
	}

	// a new scene has come up: a popup box of the old one does not stay up
	void OnLevelWasLoaded(int level)
	{
		DeactivatePopupBox();
	}

	protected virtual void Awaked()
	{
	}

	protected virtual void Started()
	{
	}

	protected virtual void OnScriptEnable()
	{
	}

	protected virtual void OnScriptDisable()
	{
	}

	public virtual void Show()
	{
		bActive = true;
	}

	// bHideOnly: back only closes the box and opens no menu behind it (boxes that offer it override this)
	public virtual void Show(bool bHideOnly)
	{
		Show();
	}

	public virtual void Hide()
	{
		bActive = false;
	}

	protected virtual void DeactivatePopupBox()
	{
		if (bActive)
		{
			Hide();
		}
	}

	protected virtual void onBack()
	{
		Hide();
	}

	// a touch on the screen beside the box (boxes that close on it override this)
	protected virtual void OnCancelledOnScreen3D(Canis.UI.TouchInfo3D info)
	{
	}
}
