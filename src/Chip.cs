/*
 * A table chip whose value and sprite follow its ChipType; MoveChip tweens it to a point and, on
 * arrival, returns it to SpawnManager's pool or else destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A chip on the table; ChipsManager spawns it, flies it to the pot and takes it away again.
/// </summary>
public class Chip : MonoBehaviour
{
	public Image imgChip;
	public Sprite[] sprChips;
	public int chipValue;

	private RectTransform _rectTransform;

	public RectTransform rectTransform
	{
		get
		{
			if (_rectTransform == null)
				_rectTransform = GetComponent<RectTransform>();
			return _rectTransform;
		}
	}

	public void Initialise(ChipType chipType)
	{
		switch (chipType)
		{
		// A type not listed leaves chipValue as it was, which a pooled chip carries over from its
		// last use.
		case ChipType.Hundred: chipValue = 1000; break;
		case ChipType.FiveHundreds: chipValue = 5000; break;
		case ChipType.OneThousand: chipValue = 10000; break;
		}
		if (imgChip != null && sprChips != null && (int)chipType < sprChips.Length)
			imgChip.sprite = sprChips[(int)chipType];
	}

	public void MoveChip(Vector3 newPos)
	{
		rectTransform.DOAnchorPos3D(newPos, 0.5f).SetEase(Ease.OutQuart).OnComplete(DestroyChip);
	}

	public void DestroyChip()
	{
		if (SpawnManager.instance != null)
			SpawnManager.instance.DeSpawn(this);
		else
			Destroy(gameObject);
	}
}
