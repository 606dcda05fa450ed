/*
 * Animates a placeholder card from its resting spot to a player's or the banker's slot, and passes
 * the card text to a manager when it lands. MoveTo stores the card string, player and remote flag,
 * then runs DOTween position and scale tweens and a LeanTween rotation over 0.5 s. The position
 * tween's completion callback reads that stored state. Awake must run first because it caches the
 * RectTransform and the start position that MoveToOriginalPosition returns to.
 */
using UnityEngine;
using DG.Tweening;

public class PlaceholderCard : MonoBehaviour
{
	private Vector3 origPos;
	private RectTransform rectTransform;
	private Vector3 texasOffset = new Vector3(0, -352);
	private string strCardInfo = string.Empty;
	private bool bRemote;
	protected PhotonPlayer player;

	public bool Banker { get; set; }

	void Awake()
	{
		this.rectTransform = GetComponent<RectTransform>();
		this.origPos = this.rectTransform.anchoredPosition3D;
	} // Awake

	public void MoveTo(RectTransform tarTransform, PhotonPlayer player, string strCardInfo, bool bRemote)
	{
		// Scale is reset to 1 first because Hide leaves it at zero.
		transform.localScale = new Vector3(1f, 1f, 1f);
		this.strCardInfo = strCardInfo;
		this.player = player;
		this.bRemote = bRemote;
		// Local deals bump the shared card index when the move starts, not when it lands.
		if (!bRemote)
		{
			AvaterCardManager.instance.curPlayerCardIndex++;
		}
		
		Vector3 tarPos = tarTransform.anchoredPosition3D;

		// onCardReceived fires when the position tween completes, using the strCardInfo and
		// bRemote captured above.
		rectTransform.DOAnchorPos3D(tarPos, 0.5f, true).SetEase(Ease.OutQuart).OnComplete(onCardReceived);

		Vector3 rotateAngle = tarTransform.rotation.eulerAngles;
		// Adding 360 to z makes the card spin a full turn while still ending at the target angle.
		rotateAngle.z += 360.0f;
		LeanTween.rotateLocal(gameObject, rotateAngle, 0.5f).setEase(LeanTweenType.easeOutQuart);
		// The local player's cards grow to 1.8, everyone else's to 1.4.
		if (player != null && player.UserId == PhotonNetwork.player.UserId)
			this.rectTransform.DOScale(1.8f, 0.5f).SetEase(Ease.OutQuart);
		else
			this.rectTransform.DOScale(1.4f, 0.5f).SetEase(Ease.OutQuart);
	} // MoveTo

	public void MoveTo(Vector3 tarPos, Vector3 targetRot, PhotonPlayer player, string strCardInfo, bool bRemote)
	{
		Debug.Log("Moving to : " + tarPos);
		transform.localScale = new Vector3(1f, 1f, 1f);
		this.strCardInfo = strCardInfo;
		this.player = player;
		this.bRemote = bRemote;
		if (!bRemote)
		{
			AvaterCardManager.instance.curPlayerCardIndex++;
		}
		
		rectTransform.DOAnchorPos3D(tarPos, 0.5f, true).SetEase(Ease.OutQuart).OnComplete(onCardReceived);
		
		Vector3 rotateAngle = targetRot;
		rotateAngle.z += 360.0f;
		LeanTween.rotateLocal(gameObject, rotateAngle, 0.5f).setEase(LeanTweenType.easeOutQuart);
		if (player != null && player.UserId == PhotonNetwork.player.UserId)
			this.rectTransform.DOScale(1.8f, 0.5f).SetEase(Ease.OutQuart);
		else
			this.rectTransform.DOScale(1.4f, 0.5f).SetEase(Ease.OutQuart);
	} // MoveTo

	public void MoveBankerCardTo(Vector3 tarPos, string strCardInfo)
	{
		this.strCardInfo = strCardInfo;
		rectTransform.DOAnchorPos3D(tarPos, .5f, true).SetEase(Ease.InOutQuart).OnComplete(onBankerCardReceived);
		this.rectTransform.DOScale(1.8f, 0.5f).SetEase(Ease.OutQuart);
	} // MoveBankerCardTo

	void onCardReceived()
	{
		// Remote cards are only hidden; the manager shows face and points just for local deals.
		if (!bRemote)
		{
			AvaterCardManager.instance.ShowCard(this, strCardInfo, bRemote);
			AvaterCardManager.instance.ShowCardPoints(1f, bRemote);
		}
		// Invoke looks Hide up by name, so renaming Hide stops the card from hiding without a
		// compile error.
		Invoke("Hide", 1f);
	} // onCardReceived

	void onBankerCardReceived()
	{
		Debug.Log("onBankerCardReceived : " + strCardInfo);
		CardsTexasManager.instance.CreateBankerCard(strCardInfo);
		Invoke("Hide", 1f);
	} // onBankerCardReceived

	/// <summary>
	/// Hiding scales the card to zero rather than deactivating it, so the next MoveTo can reuse it
	/// after resetting scale.
	/// </summary>
	public void Hide()
	{
		this.strCardInfo = string.Empty;
		Banker = false;
		if (this.rectTransform != null)
			this.rectTransform.localScale = Vector3.zero;
	} // Hide

	public void MoveToOriginalPosition()
	{
		this.strCardInfo = string.Empty;
		Banker = false;
		this.transform.localScale = new Vector3(1f, 1f, 1f);
		if (this.rectTransform != null)
		{
			rectTransform.DOScale(1f, 0.6f).SetEase(Ease.OutQuart);
			rectTransform.DOAnchorPos3D(origPos, 1f).SetEase(Ease.OutQuart);
			// Rotation is delayed 1 s so it starts just as the 1 s move back finishes.
			rectTransform.DORotate(Vector3.zero, 0.5f).SetEase(Ease.OutQuart).SetDelay(1f);
		}
	} // MoveToOriginalPosition
} // PlaceholderCard
