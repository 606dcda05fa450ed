using UnityEngine;

/// <summary>
/// The "please wait" box shown while a request is on its way: Show dims the screen behind it,
/// ShowWithoutBackground does not. Hide takes it down.
/// </summary>
public class BusyIndicatorBox : HUDBox
{
	public GameObject objBackground;

	private static BusyIndicatorBox s_Instance = null;

	// the scene's busy indicator; a scene without one gets one
	public static BusyIndicatorBox instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(BusyIndicatorBox)) as BusyIndicatorBox;
				if (s_Instance == null)
					s_Instance = new GameObject("BusyIndicatorBox").AddComponent<BusyIndicatorBox>();
			}
			return s_Instance;
		}
	}

	public static BusyIndicatorBox Instance
	{
		get { return instance; }
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public override void Show()
	{
		objBackground.SetActive(true);
		base.Show();
	}

	public void ShowWithoutBackground()
	{
		objBackground.SetActive(false);
		base.Show();
	}

	// waiting cannot be cancelled
	protected override void onBack()
	{
	}
}
