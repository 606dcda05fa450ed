/*
 * Announces a new room master client by showing this box and hiding it two seconds later, logging
 * the new master's nickname (empty when null is passed).
 */
using UnityEngine;

/// <summary>
/// Tells the table that another player now runs the room (the master client).
/// </summary>
public class Box_MasterClientChanged : HUDBox
{
	private static Box_MasterClientChanged s_Instance = null;

	public static Box_MasterClientChanged instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_MasterClientChanged)) as Box_MasterClientChanged;
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_MasterClientChanged object. \n You have to have exactly one Box_MasterClientChanged in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public void Show(PhotonPlayer newMasterClient)
	{
		Debug.Log("Master client changed to " + (newMasterClient != null ? newMasterClient.NickName : string.Empty));
		Show();
		// Each call schedules its own Hide by name, so a second Show within two seconds is still
		// hidden by the first timer.
		Invoke("Hide", 2f);
	}
}
