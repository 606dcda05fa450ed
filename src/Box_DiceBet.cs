using UnityEngine;

/// <summary>
/// The dice table's roll box: it comes up after the given delay.
/// </summary>
public class Box_DiceBet : HUDBox
{
	private static Box_DiceBet s_Instance = null;

	public static Box_DiceBet instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_DiceBet)) as Box_DiceBet;
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_DiceBet object. \n You have to have exactly one Box_DiceBet in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public void Show(float delay)
	{
		Invoke("ShowDelayed", delay);
	}

	void ShowDelayed()
	{
		Show();
	}

	public override void Hide()
	{
		CancelInvoke("ShowDelayed");
		base.Hide();
	}
}
