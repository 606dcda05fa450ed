using UnityEngine;
using System.Collections;

/// <summary>
/// The roulette ball: thrown with the wheel, it falls on a number from 0 to 36 at random; when it stops
/// the wheel stops and RouletteHUDMenu settles the bets on num.
/// </summary>
public class RouletteBall : MonoBehaviour
{
	private static RouletteBall s_Instance = null;

	public static RouletteBall instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(RouletteBall)) as RouletteBall;
				if (s_Instance == null)
					Debug.Log("Could not locate an RouletteBall object. \n You have to have exactly one RouletteBall in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	// the number the ball lies on
	public int num;

	public void Roll(float rollTime)
	{
		num = Random.Range(0, 37);
		StartCoroutine(RollBehaviour(rollTime));
	}

	IEnumerator RollBehaviour(float rollTime)
	{
		yield return new WaitForSeconds(rollTime);
		Debug.Log("Roulette: the ball stops on " + num);
		RouletteWheel.instance.bSpinning = false;
		RouletteHUDMenu.instance.CalculateWinLost();
	}
}
