using UnityEngine;

/// <summary>
/// A seat's marker (my turn, won, lost, dealer, x2 ...) that pops up and goes away.
/// </summary>
public class AnimatedObject : MonoBehaviour
{
	public void Show()
	{
		CancelInvoke("Hide");
		gameObject.SetActive(true);
		transform.localScale = Vector3.one;
	}

	/// <summary>Shows the marker for the given seconds.</summary>
	public void ScaleAndHide(float stay)
	{
		Show();
		Invoke("Hide", stay);
	}

	public void Hide()
	{
		CancelInvoke("Hide");
		transform.localScale = Vector3.zero;
	}

	public void HideInstant()
	{
		Hide();
	}
}
