using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A drop-down list of the game's UI framework: choosing an option sends the listener's method with
/// the option's index (an int).
/// </summary>
public class UI_Dropdown : MonoBehaviour
{
	public Dropdown dropdown;

	public void AddEventListener(GameObject listener, string valueChangedMethod)
	{
		dropdown.onValueChanged.AddListener(index => {
			if (listener != null)
				listener.SendMessage(valueChangedMethod, index);
		});
	}
}
