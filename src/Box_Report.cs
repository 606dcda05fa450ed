/*
 * Collects a report about a player. The user picks a reason toggle: cheating, rude or other.
 * Cheating and rude send a fixed reason text, while other requires at least ten typed characters.
 * `onReport` sends the reason under the target's id. A successful reply closes the box and saves
 * the current time in `PR_Profile.LastReportTime`, which the profile view reads to limit how often
 * reports can be made.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json.Linq;
using AldaRex;

public class Box_Report : HUDBox {

	private static Box_Report s_Instance = null;
	public static Box_Report instance {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(Box_Report)) as Box_Report;
				if (s_Instance == null)
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}
	void OnApplicationQuit() {
		s_Instance = null;
	}
	
	public ToggleGroup toggleGroup;	

	public UI_ToggleButton toggleCheat;
	public UI_ToggleButton toggleRude;
	public UI_ToggleButton toggleOthers;
	
	public UI_Button btnReport;

	public InputField inputMessage;

	PR_Player player;

	/// <summary>
	/// The reason chosen: 0 is cheating, 1 is rude and 2 is other. Each toggle handler sets this
	/// value together with `messageToReport`.
	/// </summary>
	int selectedIndex = 0;

	string messageToReport = "ID_ReportCheat";
	
	public void Show (PR_Player player) {

		base.Show ();

		this.player = player;
	}
	
	protected override void Started ()
	{
		base.Started ();
		btnReport.AddEventListener (gameObject, "onReport", "onSelectionChanged");
		toggleCheat.AddEventListener (gameObject, "onToggleCheat" ,string.Empty);
		toggleRude.AddEventListener (gameObject, "onToggleRude" ,string.Empty);
		toggleOthers.AddEventListener (gameObject, "onToggleOthers" ,string.Empty);
	}
	
	/// <summary>
	/// When the display language is Myanmar, the reason text is taken from the `MyanmarOriginal`
	/// table. Otherwise it is taken in English.
	/// </summary>
	void onToggleCheat () {
		selectedIndex = 0;
		if (Localisation.instance.Language == ELanguage.Myanmar) {
			messageToReport = Localisation.instance.GetText("ID_ReportCheat", ELanguage.MyanmarOriginal);
		} else {
			messageToReport = Localisation.instance.GetText("ID_ReportCheat", ELanguage.English);
		}
	}
	
	void onToggleRude () {
		selectedIndex = 1;
		if (Localisation.instance.Language == ELanguage.Myanmar) {
			messageToReport = Localisation.instance.GetText("ID_ReportRude", ELanguage.MyanmarOriginal);
		} else {
			messageToReport = Localisation.instance.GetText("ID_ReportRude", ELanguage.English);
		}
	}
	
	void onToggleOthers () {
		selectedIndex = 2;
		if (Localisation.instance.Language == ELanguage.Myanmar) {
			messageToReport = Localisation.instance.GetText("ID_ReportOthers", ELanguage.MyanmarOriginal);
		} else {
			messageToReport = Localisation.instance.GetText("ID_ReportOthers", ELanguage.English);
		}
	}
	
	void onReport (){
		// For the other reason, a nine-character message is rejected with a toast and ten
		// characters are accepted. That typed text replaces the preset reason.
		if (selectedIndex == 2 && inputMessage.text.Length < 10) {
			ToastBox.instance.Show ("ID_WriteSomethingToReport", true);
			return;
		}
		if (selectedIndex == 2) {
			messageToReport = inputMessage.text;
		}
		
		// The input is cleared before the request is sent, so typed text is not kept after a
		// report attempt.
		inputMessage.text = string.Empty;
		BusyIndicatorBox.instance.ShowWithoutBackground ();
		if (string.IsNullOrEmpty (player.my_id)) {
			PR_Player.ReportPlayer (player.user_id, messageToReport, callbackReport);
		} else {
			PR_Player.ReportPlayer (player.my_id, messageToReport, callbackReport);
		}
	}

	protected int callbackReport (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		if (string.IsNullOrEmpty (www.error)) {
			int result = -1;
			JObject data = PR_Resource.LoadJData (www.text, out result);
			if (result == PR_Resource.HTTP_OK) {
				Hide ();
				
				// Saved with `DateTime.Now.ToString()`, which matches the `DateTime.Parse` in
				// `Box_OtherPlayerProfile.onReport`.
				PR_Profile.LastReportTime = System.DateTime.Now.ToString ();
				UI_MessageBox.instance.Show (gameObject, "ID_Successful", "ID_ReportSuccessfulMessage", MessageBoxType.OK, -1, true);
			} else {
				ToastBox.instance.Show (www.text, false);
			}
		} else {
			ToastBox.instance.Show (www.error, false);
		}
		return 0;
	}
}
