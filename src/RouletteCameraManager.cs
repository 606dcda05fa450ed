using UnityEngine;

/// <summary>
/// The roulette scene's two views: the table, where the bets are placed, and the wheel while it spins.
/// </summary>
public class RouletteCameraManager : MonoBehaviour
{
	private static RouletteCameraManager s_Instance = null;

	public static RouletteCameraManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(RouletteCameraManager)) as RouletteCameraManager;
				if (s_Instance == null)
					Debug.Log("Could not locate an RouletteCameraManager object. \n You have to have exactly one RouletteCameraManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public Camera camTable;
	public Camera camWheel;

	public void ShowTable()
	{
		camTable.enabled = true;
		camWheel.enabled = false;
	}

	public void ShowWheel()
	{
		camWheel.enabled = true;
		camTable.enabled = false;
	}
}
