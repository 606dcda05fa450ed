/*
 * Shows a bank warning whose title follows the room's warning count: 0, 1 and 2 select the first,
 * second and final warning. Any other count keeps the previous title. The box hides itself three
 * seconds after showing.
 */
using UnityEngine;
using AldaRex;

public class Box_WarningCall : HUDBox 
{
	public FontSelector txtWarningTitle;

	static Box_WarningCall s_Instance = null;
	public static Box_WarningCall instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(Box_WarningCall)) as Box_WarningCall;
				if (Box_WarningCall.s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public override void Show ()
	{
		base.Show ();
		int warningCount = PhotonUtility.GetRoomProperties<int> (PhotonEnums.Room.WarningCount);
		// The log shows the count one-based, so a count of 0 logs warning 1.
		Debug.Log ("Bank warning " + (warningCount + 1));
		switch (warningCount) {
		case 0:
			txtWarningTitle.SetText ("ID_FirstWarning", true);
			break;
		case 1:
			txtWarningTitle.SetText ("ID_SecondWarning", true);
			break;
		case 2:
			txtWarningTitle.SetText ("ID_FinalWarning", true);
			break;
		}

		Invoke ("Hide", 3);
	}
}
