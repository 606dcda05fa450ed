/*
 * Briefly announces a connected player by name. `Show` sets the text, opens the box and then calls
 * `Hide` after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Box_PlayerConnected : HUDBox {

	private static Box_PlayerConnected s_Instance = null;
	public static Box_PlayerConnected instance {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(Box_PlayerConnected)) as Box_PlayerConnected;
				if (s_Instance == null)
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	public FontSelector txtName;

	void OnApplicationQuit() {
		s_Instance = null;
	}

	public void Show (string name) {
		txtName.SetText (name, false, ELanguage.None, false);
		base.Show ();

		// `Invoke` finds `Hide` by name, so renaming that method stops the box from closing
		// itself.
		Invoke ("Hide", 2f);
	}
}
