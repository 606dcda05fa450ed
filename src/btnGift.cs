using UnityEngine;
using UnityEngine.EventSystems;
using AldaRex;

/// <summary>
/// One in-game gift of Box_Emojis: a tap sends onGiftClicked with the gift to the box.
/// </summary>
public class btnGift : MonoBehaviour, IPointerClickHandler
{
	private GameObject listener;
	private PR_IngameGift ingameGift;

	public void Initialise(GameObject listener, PR_IngameGift ingameGift)
	{
		this.listener = listener;
		this.ingameGift = ingameGift;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (listener != null)
			listener.SendMessage("onGiftClicked", ingameGift);
	}
}
