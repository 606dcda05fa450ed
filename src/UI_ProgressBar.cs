using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A progress bar of the game's UI framework: SetAmount fills it from 0 (empty) to 1 (full).
/// </summary>
public class UI_ProgressBar : MonoBehaviour
{
	public Image imgProgress;

	public void SetAmount(float amount)
	{
		imgProgress.fillAmount = Mathf.Clamp01(amount);
	}
}
