/*
 * Lets a card image be dragged and decides on release whether it was swiped away. While dragging,
 * it follows the pointer, records its distance from the start on each axis and fades as it moves
 * sideways. On release, a large enough move sends OnCardViewed to the listener and fades the card
 * out; otherwise the card animates back. Initialise stores the listener and snaps the card back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using AldaRex;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing;

public class ViewCardItem : MonoBehaviour, IDragHandler,IEndDragHandler{
	
	public float maxDeltaX = 150;
	public float maxDeltaY = 250;

	public RectTransform rectTransform;
	public Image imgIcon;
	public bool bDragging = false;
	public float deltaX;
	public float deltaY;

	private int halfWidth;
	private int halfheight;
	private Vector3 origPos;
	private GameObject listener;

	// Use this for initialization
	void Start () {
		// origPos is set in Start, so an Initialise call made before Start snaps the card to the
		// zero vector.
		origPos = rectTransform.anchoredPosition3D;
		halfWidth = Screen.width / 2;
		halfheight = Screen.height / 2;
	}

	public void Initialise(GameObject listener){
		this.listener = listener;
		Reset (true);
	}

	public void Reset(bool bInstant){
		bDragging = false;
		deltaX = 0;
		deltaY = 0;

		if (bInstant) {
			rectTransform.anchoredPosition3D = origPos;
			imgIcon.color = new Color (1, 1, 1, 1);
		} else {
			rectTransform.DOAnchorPos3D (origPos, 0.5f).SetEase(Ease.InOutSine);
			imgIcon.DOColor(new Color(1, 1, 1, 1), 0.5f).SetEase (Ease.InOutSine);
		}
	}

	#region Drag Events

	public void OnBeginDrag (PointerEventData eventData)
	{
	}

	public void OnDrag(PointerEventData eventData){
				Vector3 pos = rectTransform.anchoredPosition3D;

				// The pointer delta is applied along the card's own right and up directions.
				Vector3 offset = rectTransform.right * eventData.delta.x + rectTransform.up * eventData.delta.y;
				pos += offset;

				rectTransform.anchoredPosition3D = pos;

				deltaX = Mathf.Abs(pos.x - origPos.x);
				deltaY = Mathf.Abs(pos.y - origPos.y);

				// Alpha is 1.8 minus the ratio, so it stays above 1 until deltaX passes 0.8 ×
				// maxDeltaX; with 150, alpha is 0.8 at 150 and about 0.27 at 230.
				float alpha = 1 - deltaX / maxDeltaX + 0.8f;
				imgIcon.color = new Color(1, 1, 1, alpha);
	}


	public void OnEndDrag (PointerEventData eventData)
	{
		// The horizontal threshold is checked first; both thresholds are fixed numbers and do not
		// depend on maxDeltaX or maxDeltaY.
		if (deltaX >= 230f) {
			if (listener != null) {
				listener.SendMessage ("OnCardViewed", SendMessageOptions.DontRequireReceiver);
			}

			imgIcon.DOColor(new Color(1, 1, 1, 0), 0.2f).SetEase (Ease.InOutSine);
		} else if (deltaY >= 280f) {
			if (listener != null) {
				listener.SendMessage ("OnCardViewed", SendMessageOptions.DontRequireReceiver);
			}

			imgIcon.DOColor(new Color(1, 1, 1, 0), 0.2f).SetEase (Ease.InOutSine);
		} else {
			Reset (false);
		}
	}

	#endregion
}
