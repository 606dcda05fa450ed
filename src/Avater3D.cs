/*
 * Shows and hides a 3D avatar by tweening its scale over half a second, and deactivates it once
 * the shrink finishes. It also reskins its head and body meshes with textures that arrive as an
 * array. Textures can only be applied after Start has cached the materials.
 */
using UnityEngine;
using DG.Tweening;

public class Avater3D : MonoBehaviour 
{
	public Animator myAnimator;

	public GameObject baseModel;
	public SkinnedMeshRenderer objHead;
	public SkinnedMeshRenderer objBody;
	private Material matHead;
	private Material matBody;

	public Transform parentHead;
	public Transform parentNeck;		
	public Transform parentLowerPart;

	private AvaterComponent avaterComponent;

	void Start()
	{
		// Reading material gives each renderer its own instance, so the texture swaps below change
		// only this avatar.
		matHead = objHead.material;
		matBody = objBody.material;
	}

	public void Show(string contentURL)
	{
		gameObject.SetActive(true);
		transform.DOScale(1.0f,0.5f).SetEase(Ease.OutQuart);
	}

	public void Hide()
	{
		transform.DOScale(0.0f, 0.5f).SetEase(Ease.OutQuart).OnComplete(onHided);
	}

	void onHided()
	{
		gameObject.SetActive(false);
	}

	public void Initialise(AvaterComponent avaterComponent)
	{
		this.avaterComponent = avaterComponent;
	}

	public void PlayAvaterAnimation(string animationType)
	{
	}

	public void AvaterLoadedFromServer(Texture2D[] texArrays)
	{
		Texture2D newHeadTexture = null; 
		Texture2D newBodyTexture = null;

		if (texArrays != null) 
		{
			if(texArrays.Length >= 2)
			{
				newHeadTexture = texArrays[0];
				newBodyTexture = texArrays[1];
			}else if(texArrays.Length >= 1)
			{
				newHeadTexture = texArrays[0];
			}
		}

		if (newHeadTexture != null) 
		{
			matHead.mainTexture = newHeadTexture;
			matBody.mainTexture = newBodyTexture != null ? newBodyTexture : newHeadTexture;
		}
	}
}
