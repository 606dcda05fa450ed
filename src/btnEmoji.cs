using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One emoji of Box_Emojis: a tap sends onEmojiClicked with the emoji's number to the box.
/// </summary>
public class btnEmoji : MonoBehaviour, IPointerClickHandler
{
	public Sprite sprite;

	private GameObject listener;
	private Emoji emoji;

	public void Initialise(GameObject listener, Emoji emoji, Sprite sprite)
	{
		this.listener = listener;
		this.emoji = emoji;
		this.sprite = sprite;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (listener != null)
			listener.SendMessage("onEmojiClicked", (int)emoji);
	}
}
