using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A slider of the game's UI framework: its value changes send the listener's method with the new
/// value (a float).
/// </summary>
public class UI_Slider : MonoBehaviour
{
	public Slider slider;

	public Slider Slider
	{
		get { return slider; }
	}

	public float Value
	{
		get { return slider.value; }
	}

	public float value
	{
		get { return slider.value; }
	}

	public void AddEventListener(GameObject listener, string valueChangedMethod)
	{
		slider.onValueChanged.AddListener(val => {
			if (listener != null)
				listener.SendMessage(valueChangedMethod, val);
		});
	}
}
