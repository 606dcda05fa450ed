/*
 * Starts three anti-cheat detectors and sends each detection to its own handler. Each handler sets
 * its public flag, shows the same message box with return code 1 if a message box instance exists,
 * and logs a warning. onMessageBoxOKClicked acts only on code 1 and only when an in-game menu
 * manager exists: it leaves the Photon room, fades out and loads the menu scene one second later.
 */
using AldaRex;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.Detectors;

public class CheatDetector : MonoBehaviour {
	[HideInInspector] public bool injectionDetected;
	[HideInInspector] public bool speedHackDetected;
	[HideInInspector] public bool obscuredTypeCheatDetected;

	private void Start () {
		// starting detector with custom values (not required)
		SpeedHackDetector.StartDetection(OnSpeedHackDetected, 2f, 5, 60);
		InjectionDetector.StartDetection(OnInjectionDetected);
		ObscuredCheatingDetector.StartDetection(OnObscuredTypeCheatingDetected);

		// These settings are made on the detector's Instance, so they must come after
		// StartDetection has created it.
		ObscuredCheatingDetector.Instance.autoDispose = true;
		ObscuredCheatingDetector.Instance.keepAlive = true;
	}

	private void OnSpeedHackDetected () {
		speedHackDetected = true;
		if(UI_MessageBox.instance != null)
			UI_MessageBox.instance.Show (gameObject, "ID_CheatingDetected", "ID_CheatMessage", MessageBoxType.OK, 1);
		Debug.LogWarning("Speed hack detected!");
	}

	private void OnInjectionDetected () {
		injectionDetected = true;
		if(UI_MessageBox.instance != null)
			UI_MessageBox.instance.Show (gameObject, "ID_CheatingDetected", "ID_CheatMessage", MessageBoxType.OK, 1);
		Debug.LogWarning("Injection detected!");
	}

	private void OnObscuredTypeCheatingDetected () {
		obscuredTypeCheatDetected = true;
		if(UI_MessageBox.instance != null)
			UI_MessageBox.instance.Show (gameObject, "ID_CheatingDetected", "ID_CheatMessage", MessageBoxType.OK, 1);
		Debug.LogWarning("Obscured type cheating detected!");
	}

	private void onMessageBoxOKClicked(int returnedCode){
		if (returnedCode == 1) {
			if (IngameMenuManager.instance != null) {
				PhotonNetwork.LeaveRoom();
				FadeManager.instance.FadeOut();
				// LoadMenu is invoked by name after one second so the fade-out can play first;
				// renaming LoadMenu breaks this string-based call.
				Invoke ("LoadMenu", 1f);
			}
		}
	}

	private void LoadMenu(){
		Application.LoadLevel ("Menu");
	}
}
