/*
 * Throws one physical die toward a target point and reads which face ends up on top. RollTheDice
 * spins and pushes the body from its starting position and starts GetDiceNum. GetDiceNum waits for
 * the die to settle, finds which local axis points up, stores that face in diceFace and broadcasts
 * DiceEnded for DiceManager to count. Reset makes the body kinematic again and puts it back at its
 * parent's origin.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class Dice : MonoBehaviour {
	public static Dice Instance;

	public ObscuredInt diceFace { get; set; }

	private Camera dicePlayCam;
	private Rigidbody rigidBody;
	private Vector3 currentCampPos;
	private Material material;
	internal Vector3 initPos;

	void Start () {
		rigidBody = GetComponent<Rigidbody> ();
		rigidBody.solverIterations = 250;
		// Instance holds whichever die ran Start last.
		Instance = this;
		material = gameObject.GetComponent<Renderer> ().material;
		initPos = transform.position;
	}

	void OnEnable () {
		initPos = transform.position;
	}

	public void RollTheDice (Vector3 lastPos, Camera cam, Quaternion randomRotation) {
		dicePlayCam = cam;
		rigidBody.isKinematic = false;
		transform.rotation = randomRotation;
		// The torque axis is the cross product of the target and start positions, so its direction
		// depends on where both lie relative to the world origin.
		rigidBody.AddTorque (Vector3.Cross (lastPos, initPos) * 1000f, ForceMode.Impulse);
		lastPos.y += 3f;
		// The target is raised by 3 units so the push has an upward part, and the force grows with
		// distance and mass; for example, a raised target 4 units away with mass 1 gives a force
		// of 4 × 30 = 120.
		rigidBody.AddForce ((lastPos - initPos).normalized * Vector3.Distance (lastPos, initPos) * 30f * rigidBody.mass);
		StartCoroutine (GetDiceNum ());
	}

	public void FadeOut () {
		LeanTween.alpha (gameObject, 0f, 0.8f);
	}

	public void Reset () {
		rigidBody.isKinematic = true;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		gameObject.GetComponent<Renderer> ().material.color = new Color (1, 1, 1, 1);
	}

	IEnumerator GetDiceNum () {
		diceFace = 0;
		currentCampPos = dicePlayCam.transform.position;

		// This first wait lets the die gain speed; without it, the velocity loop could end at once
		// while the die is still at rest.
		yield return new WaitForSeconds (1f);

		while (rigidBody.velocity.magnitude > 0.02f) {
			yield return 0;
		}

		yield return new WaitForSeconds (1f);

		// A dot product above 0.6 means the axis is within about 53 degrees of world up. diceFace
		// stays 0 if no axis passes, and if two axes pass, the later check wins.
		if (Vector3.Dot (transform.forward, Vector3.up) > 0.6f)
			diceFace = 5;
		if (Vector3.Dot (-transform.forward, Vector3.up) > 0.6f)
			diceFace = 2;
		if (Vector3.Dot (transform.up, Vector3.up) > 0.6f)
			diceFace = 3;
		if (Vector3.Dot (-transform.up, Vector3.up) > 0.6f)
			diceFace = 4;
		if (Vector3.Dot (transform.right, Vector3.up) > 0.6f)
			diceFace = 6;
		if (Vector3.Dot (-transform.right, Vector3.up) > 0.6f)
			diceFace = 1;

		Messenger<bool>.Invoke ("DiceEnded", true);
	}
}
