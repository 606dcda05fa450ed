/*
 * A purchase box for redeeming Easypoint codes against the item held in GlobalVariables.iapItem.
 * Show displays a bonus worth 30% of that item's credits, and submitting sends the typed code and
 * the item's price to EasyPoint.RedeemEasypoints. The busy indicator stays up until the callback
 * runs. The box clears and closes only on an HTTP 200 reply whose result code is "00"; back
 * returns to the payment provider list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using AldaRex;
using Newtonsoft.Json.Linq;
public class Box_Easypoint : HUDBox
{
	/* -------- TYPE PROPERTY -------- */
	#region TYPE PROPERTY
	static Box_Easypoint s_Instance = null;
	/// <summary>
	/// The instance is found lazily with FindObjectOfType and cached; it stays null, with a log
	/// line, if none is in the scene.
	/// </summary>
	public static Box_Easypoint instance{
		get {
			if(s_Instance == null) {
				s_Instance = (Box_Easypoint)FindObjectOfType(typeof(Box_Easypoint));
				if (s_Instance == null) {
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}
			return s_Instance;
		}
	}
	
	/// <summary>
	/// Clears the cached instance so a later lookup searches the scene again.
	/// </summary>
	void OnApplicationQuit(){
		s_Instance = null;
	}
	#endregion
	/* ---------- END TYPE PROPERTY ------------ */
	
	
	
	/* -------- PRIVATE TYPE PROPERTY -------- */
	#region TYPE PROPERTY
	public UI_Button btnSubmit;
	public FontSelector txtBonus;
	public InputField inputCodes;
	/// <summary>
	/// Set in Show and used only for the displayed text.
	/// </summary>
	private float bonus;
	#endregion
	/* ---------- END PRIVATE TYPE PROPERTY ------------ */
	
	
	/* -------- FUNCTION -------- */
	#region FUNCTION
	protected override void Started ()
	{
		// Method names are passed as strings, so renaming onSubmit means updating this string too.
		btnSubmit.AddEventListener(this.gameObject, "onSubmit", "onSelectionChanged");
	}
	
	public override void Show ()
	{
		base.Show ();
		// The cast below truncates: 55 credits gives 16.5, shown as 16.
		bonus = GlobalVariables.iapItem.credits * 0.3f;
		string message = string.Format(Localisation.instance.GetText("ID_EasypointBonus"), (int)bonus, " gems");
		txtBonus.SetText(message, false, ELanguage.None, false);
	}
	
	protected override void onBack ()
	{
		base.onBack ();
		Debug.Log ("Hiding payment details!");
		Box_PaymentProviders.instance.Show ();
	}
	
	void onSubmit()
	{
		BusyIndicatorBox.instance.Show();
		
		// The cast drops the price's fraction, so 9.99 is sent as 9.
		EasyPoint.RedeemEasypoints(inputCodes.text.ToString(), (int)GlobalVariables.iapItem.localised_price, callBackRedeem);
	}
	
	int callBackRedeem(WWW www){
		// Hidden first so it closes on every path, including transport errors.
		BusyIndicatorBox.instance.Hide ();
		if (string.IsNullOrEmpty (www.error)) {
			int code = -1;
			JObject jsonResult = PR_Resource.LoadJData (www.text, out code);
			if (code == 200) {
				EasyPoint mdata = new EasyPoint(jsonResult);
				// Any other result code leaves the box open with the code still typed, so the user
				// can retry.
				if(mdata.ResCode=="00"){
					inputCodes.text = string.Empty;
					Hide ();
				}
				
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Hides the busy indicator only on a transport error. A non-200 reply shows the raw response
	/// text.
	/// </summary>
	int callbackUpdateCredits(WWW www){
		if (string.IsNullOrEmpty (www.error)) {
			int code = -1;
			Hashtable rs = PR_Resource.LoadData (www.text, out code);
			if (code == 200) {
				ShowAwardMessage ();
			} else {
				UI_MessageBox.instance.Show(this.gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		} else {
			BusyIndicatorBox.instance.Hide();
			UI_MessageBox.instance.Show(this.gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		return 0;
	}
	
	void ShowAwardMessage(){
		// Types not listed show no message. The car message has no credit count.
		switch (GlobalVariables.iapItem.iap_type) {
		case "coin":
			UI_MessageBox.instance.Show(this.gameObject, Localisation.instance.GetText("ID_Congratulations"), string.Format(Localisation.instance.GetText("ID_CoinsAdded"), GlobalVariables.iapItem.credits), MessageBoxType.OK, -1, false);
			break;
		case "gem":
			UI_MessageBox.instance.Show(this.gameObject, Localisation.instance.GetText("ID_Congratulations"), string.Format(Localisation.instance.GetText("ID_GemsAddeed"), GlobalVariables.iapItem.credits), MessageBoxType.OK, -1, false);
			break;
		case "vip":
			UI_MessageBox.instance.Show(this.gameObject, Localisation.instance.GetText("ID_Congratulations"), string.Format(Localisation.instance.GetText("ID_VIPSubscribed"), GlobalVariables.iapItem.credits), MessageBoxType.OK, -1, false);
			break;
		case "car":
			UI_MessageBox.instance.Show(this.gameObject, Localisation.instance.GetText("ID_Congratulations"), Localisation.instance.GetText("ID_CarBought"), MessageBoxType.OK, -1, false);
			break;
		case "ticket":
			UI_MessageBox.instance.Show(this.gameObject, Localisation.instance.GetText("ID_Congratulations"), string.Format(Localisation.instance.GetText("ID_TicketsAdded"), GlobalVariables.iapItem.credits), MessageBoxType.OK, -1, false);
			break;
		case "experience":
			UI_MessageBox.instance.Show(this.gameObject, Localisation.instance.GetText("ID_Congratulations"), string.Format(Localisation.instance.GetText("ID_ExpAdded"), GlobalVariables.iapItem.credits), MessageBoxType.OK, -1, false);
			break;
		}
	}
	#endregion
	/* -------- END FUNCTION -------- */
}
