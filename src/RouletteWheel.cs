using UnityEngine;

/// <summary>
/// The roulette wheel: a spin throws the ball, which runs for spinTime seconds; RouletteBall says where the
/// ball stops. No bet is taken while it spins.
/// </summary>
public class RouletteWheel : MonoBehaviour
{
	private static RouletteWheel s_Instance = null;

	public static RouletteWheel instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(RouletteWheel)) as RouletteWheel;
				if (s_Instance == null)
					Debug.Log("Could not locate an RouletteWheel object. \n You have to have exactly one RouletteWheel in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public float spinTime = 5f;

	public bool bSpinning = false;

	public void Spin()
	{
		if (bSpinning)
			return;
		bSpinning = true;
		RouletteCameraManager.instance.ShowWheel();
		RouletteBall.instance.Roll(spinTime);
	}
}
