/*
 * Shows a short status message and hides it 2 seconds after the latest call. CancelInvoke runs
 * first, so a repeated call restarts the timer rather than stacking several hides.
 */
using AldaRex;
using UnityEngine;

public class Box_Status : HUDBox
{
    public FontSelector txtStatus;

    #region " Singleton "

    private static Box_Status s_Instance = null;
	public static Box_Status instance
	{
		get
		{
			// lazy initialization
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_Status)) as Box_Status;

				if (s_Instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}

			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	#endregion

	public void Show(string strStatus)
	{
		txtStatus.SetText(strStatus, false);

		base.Show();

		CancelInvoke("Hide");
		Invoke("Hide", 2);
	}
}
