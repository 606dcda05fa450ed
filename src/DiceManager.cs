/*
 * Finds one scene instance lazily and coordinates the dice array: rolling the dice with given
 * rotations, reading and applying their rotations, and fading and resetting them. While enabled it
 * listens for DiceEnded and sums all faces on each event. Once three events have arrived since the
 * last RollDices, the master client passes the total to PhotonDiceGameManager.
 */
using UnityEngine;

public class DiceManager : MonoBehaviour {
	private static DiceManager s_Instance = null;

	public static DiceManager instance {
		get {

			if (s_Instance == null) {

				s_Instance = FindObjectOfType (typeof(DiceManager)) as DiceManager;

				if (s_Instance == null)
					Debug.Log ("Could not locate an DiceManager object. \n You have to have exactly one DiceManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit() {
		s_Instance = null;
	}

	public Dice[] dices;
	public Camera dicePlayCam;
	public Transform diceCarrom;
	public GameObject objCardStack;

	private int diceEndedCount;
	private int totalScore;

	void Start(){
		objCardStack.gameObject.SetActive (false);
	}

	void OnEnable(){
		Messenger<bool>.AddListener ("DiceEnded", OnDiceEnded);
	}

	void OnDisable(){
		Messenger<bool>.RemoveListener ("DiceEnded", OnDiceEnded);
	}

	void OnDiceEnded(bool val){
		// The count is cleared only in RollDices, and the check is >= 3, so every event after the
		// third also reports the total.
		diceEndedCount++;

		// The sum is rebuilt from every die on each event, and a die still rolling adds 0.
		totalScore = 0;
		foreach (Dice dice in dices) {
			totalScore += dice.diceFace;
		}

		if (diceEndedCount >= 3) {
			if (PhotonNetwork.isMasterClient) {
				PhotonDiceGameManager.instance.RollDiceEnded (totalScore);
			}

		}
	}

	public void RollDices(Vector3[] rotations){
		diceEndedCount = 0;
		
		int index = 0;
		foreach (Dice dice in dices) {

			// rotations needs at least as many entries as there are dice.
			Quaternion randomRotation = Quaternion.Euler (rotations [index]);
			dice.RollTheDice(diceCarrom.position, dicePlayCam, randomRotation);

			index++;
		}
	}

	public Vector3[] GetRotations(){
		
		// The result has three slots, the same number of DiceEnded events OnDiceEnded waits for.
		Vector3[] rot = new Vector3[3];
		int index = 0;
		foreach (Dice dice in dices) {

			rot [index] = dice.transform.rotation.eulerAngles;

			index++;
		}

		return rot;
	}

	public void SetRotations(Vector3[] rotations){
		
		int index = 0;
		foreach (Dice dice in dices) {

			dice.transform.rotation = Quaternion.Euler(rotations[index]);

			index++;
		}
	}

	public void FadeOutDices(){
		
		foreach (Dice dice in dices) {

			dice.FadeOut();
		}
	}

	public void ResetDices(){
		
		foreach (Dice dice in dices) {

			dice.Reset();
		}
	}
}
