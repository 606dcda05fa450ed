using System;
using UnityEngine;

/// <summary>
/// The hourly chest on the main menu: ready once the hourly bonus time has come, otherwise it
/// shows the time left.
/// </summary>
public class Box_HourlyChest : MonoBehaviour
{
	private static Box_HourlyChest s_Instance = null;

	public static Box_HourlyChest instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_HourlyChest)) as Box_HourlyChest;
				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public GameObject objReady;
	public FontSelector txtTime;

	public bool bReady = false;

	/// <summary>
	/// GlobalVariables.hourly_bonus_time is when the bonus is ready (UTC).
	/// </summary>
	public void CheckBonus()
	{
		TimeSpan left = GlobalVariables.hourly_bonus_time - DateTime.UtcNow;
		bReady = left.TotalSeconds <= 0;
		objReady.SetActive(bReady);
		if (bReady)
			txtTime.SetText("ID_Ready", true);
		else
			txtTime.SetText(string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds), false);
	}
}
