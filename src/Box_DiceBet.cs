using UnityEngine;

/// <summary>
/// The dice table's roll box: it comes up after the given delay when the player's turn comes, and its
/// roll button throws the dice (PhotonDiceGameManager.RollDice). A bot rolls a moment after it comes up;
/// a player who does not roll gets the seat timer's automatic roll.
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

	public UI_Button btnRoll;

	protected override void Started()
	{
		base.Started();
		btnRoll.AddEventListener(gameObject, "onRoll");
	}

	public void Show(float delay)
	{
		Invoke("ShowDelayed", delay);
	}

	void ShowDelayed()
	{
		Show();
		if (GlobalVariables.controllerType == ControllerType.Bot)
		{
			Invoke("onRoll", Random.Range(2f, 4f));
		}
	}

	void onRoll()
	{
		Hide();
		PhotonDiceGameManager.instance.RollDice();
	}

	public override void Hide()
	{
		CancelInvoke("ShowDelayed");
		CancelInvoke("onRoll");
		base.Hide();
	}
}
