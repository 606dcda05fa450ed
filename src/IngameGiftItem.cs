using UnityEngine;
using DG.Tweening;

/// <summary>
/// A gift flying from the sender's seat to the receiver's (ChipsManager.CreateGift).
/// </summary>
public class IngameGiftItem : PoolObject
{
	public UI_Image imgGift;
	public RectTransform myRectTransform;

	protected override void Started()
	{
		base.Started();
		if (myRectTransform == null)
			myRectTransform = GetComponent<RectTransform>();
	}

	/// <summary>giftInfo is the gift's JSON (PR_IngameGift.toJson).</summary>
	public void Intialise(string giftInfo, Vector3 finalPos)
	{
		if (myRectTransform == null)
			myRectTransform = GetComponent<RectTransform>();
		transform.localScale = Vector3.one;
		myRectTransform.DOAnchorPos3D(finalPos, 1f).SetEase(Ease.OutQuart);
		StartCoroutine(DeSpawn(3f));
	}
}
