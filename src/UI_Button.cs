using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A button of the game's UI framework. AddEventListener names a listener object and the method a tap
/// sends to it (SendMessage); the optional second method is sent when the button is pressed (its
/// selection changes). A button that is not interactable ignores taps.
/// </summary>
public class UI_Button : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
	public FontSelector txtLabel;
	public UnityEngine.UI.Image imgIcon;

	private GameObject listener;
	private string strClickedMethod = string.Empty;
	private string strSelectionChangedMethod = string.Empty;
	private bool bInteractable = true;
	private bool bIconColorSaved = false;
	private Color defaultIconColor = Color.white;

	public void AddEventListener(GameObject listener, string clickedMethod, string selectionChangedMethod = "")
	{
		this.listener = listener;
		strClickedMethod = clickedMethod;
		strSelectionChangedMethod = selectionChangedMethod;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!bInteractable || listener == null || string.IsNullOrEmpty(strSelectionChangedMethod))
			return;
		listener.SendMessage(strSelectionChangedMethod, SendMessageOptions.DontRequireReceiver);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!bInteractable || listener == null || string.IsNullOrEmpty(strClickedMethod))
			return;
		listener.SendMessage(strClickedMethod);
	}

	public void SetInteractable(bool bInteractable)
	{
		this.bInteractable = bInteractable;
	}

	public void SetText(string text, bool bLocalise = false, ELanguage language = ELanguage.None, bool bUpperCase = false)
	{
		txtLabel.SetText(text, bLocalise, language, bUpperCase);
	}

	public void SetIconColor(Color color)
	{
		if (!bIconColorSaved)
		{
			defaultIconColor = imgIcon.color;
			bIconColorSaved = true;
		}
		imgIcon.color = color;
	}

	public void ResetIconColor()
	{
		if (bIconColorSaved)
		{
			imgIcon.color = defaultIconColor;
		}
	}
}
