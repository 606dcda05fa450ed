/*
 * Holds two sprite arrays set in the Inspector and exposes one scene instance through a static
 * accessor that finds it on first use and clears it on quit.
 */
using UnityEngine;

public class PR_IconManager : MonoBehaviour {
	public	Sprite[] Icons;
	public	Sprite[] Gifts;

	private static PR_IconManager s_Instance = null;            // static instance of manager
	// GameObject instance
	public static PR_IconManager instance {
		get {
			if (s_Instance == null) {
				s_Instance =
					FindObjectOfType (typeof(PR_IconManager)) as PR_IconManager;
				// If no instance is found, a message is only logged and null is returned.
				if (s_Instance == null) {
					Debug.Log ("Could not locate an PR_IconManager " +
						"object. \n You have to have exactly one " +
						"PR_IconManager in the scene.");
					} 
			}
			return s_Instance;

		}
	}
	void OnApplicationQuit() {
		// release reference on exit
		s_Instance = null;
	}
}
