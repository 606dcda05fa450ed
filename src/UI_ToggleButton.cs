using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A toggle of the game's UI framework, one of a set (the toggles under the same parent, e.g. the tabs
/// of a box): a tap turns it on, turns the others of its set off and sends the listener's method.
/// Tapping the toggle that is already on does nothing. ToggleOnOff sets it without sending.
/// </summary>
public class UI_ToggleButton : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
	private GameObject listener;
	private string strToggledOnMethod = string.Empty;
	private string strSelectionChangedMethod = string.Empty;
	private bool bOn = false;

	public bool isOn
	{
		get { return bOn; }
	}

	public void AddEventListener(GameObject listener, string toggledOnMethod, string selectionChangedMethod = "")
	{
		this.listener = listener;
		strToggledOnMethod = toggledOnMethod;
		strSelectionChangedMethod = selectionChangedMethod;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (bOn || listener == null || string.IsNullOrEmpty(strSelectionChangedMethod))
			return;
		listener.SendMessage(strSelectionChangedMethod, SendMessageOptions.DontRequireReceiver);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (bOn)
			return;
		ToggleOnOff(true);
		if (listener != null && !string.IsNullOrEmpty(strToggledOnMethod))
			listener.SendMessage(strToggledOnMethod);
	}

	public void ToggleOnOff(bool bOn)
	{
		this.bOn = bOn;
		if (!bOn || transform.parent == null)
			return;
		foreach (UI_ToggleButton other in transform.parent.GetComponentsInChildren<UI_ToggleButton>(true))
		{
			if (other != this && other.transform.parent == transform.parent)
				other.bOn = false;
		}
	}
}
