using DG.Tweening;
using UnityEngine;

/// <summary>
/// Brings an item (a mark, a badge) into view with a short grow, and takes it out with a shrink.
/// </summary>
public class ItemAnimator : MonoBehaviour
{
	public float duration = 0.3f;

	public void ShowAnimations()
	{
		transform.localScale = Vector3.zero;
		transform.DOScale(1f, duration).SetEase(Ease.OutBack);
	}

	public void HideAnimations()
	{
		transform.DOScale(0f, duration);
	}
}
