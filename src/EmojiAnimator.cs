using UnityEngine;

/// <summary>
/// Plays an emoji over a seat through EmojiManager's animation clips.
/// </summary>
public class EmojiAnimator : MonoBehaviour
{
	public Animator animator;

	public void Play(Emoji emoji)
	{
		transform.localScale = Vector3.one;
		if (EmojiManager.instance != null && animator != null)
		{
			EmojiManager.instance.ApplyAnimation(emoji, ref animator);
		}
		Invoke("Hide", 3f);
	}

	void Hide()
	{
		transform.localScale = Vector3.zero;
	}
}
