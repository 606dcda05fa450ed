/*
 * Finds one scene instance lazily and swaps the emoji clip used by a given animator.
 */
using UnityEngine;

public class EmojiManager : MonoBehaviour {
	private static EmojiManager s_Instance = null;

	public static EmojiManager instance {
		get {

			if (s_Instance == null) {

				s_Instance = FindObjectOfType (typeof(EmojiManager)) as EmojiManager;

				if (s_Instance == null)
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit() {
		s_Instance = null;
	}

	public AnimationClip[] animEmojis;

	public void ApplyAnimation(Emoji emoji, ref Animator animator){

		// A new override controller wraps the animator's current controller and replaces its
		// Anim_Emoji clip with the clip at the emoji's enum index, so the enum order must match
		// the order of animEmojis.
		AnimatorOverrideController anim = new AnimatorOverrideController();
		anim.runtimeAnimatorController = animator.runtimeAnimatorController;
		anim["Anim_Emoji"] = animEmojis[(int)emoji];
		animator.runtimeAnimatorController = anim;
	}
}
