using UnityEngine;

/// <summary>
/// Keeps a scrolled content's top in view: AssignPosition(true) puts the content back at its top.
/// </summary>
public class ContentSizeTopper : MonoBehaviour
{
	public void AssignPosition(bool bTop)
	{
		RectTransform rect = transform as RectTransform;
		if (bTop && rect != null)
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0f);
	}
}
