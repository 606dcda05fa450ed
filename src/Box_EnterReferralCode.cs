/*
 * Lets the player enter a referral code, or opt out of being asked again. onEnterCode rejects
 * codes of five characters or fewer, then sends the trimmed code to the server.
 * callbackRefereeCode replaces the stored player with the server's copy and reports the referrer's
 * name. Choosing not to be asked sets PR_Profile.NeverAddReferee and closes the box.
 */
using UnityEngine;
using System.Collections;
using AldaRex;

public class Box_EnterReferralCode : HUDBox
{
	public UnityEngine.UI.InputField inputCode;
	public UI_Button btnEnterCode;
	public UI_Button btnDontAsk;
	private static Box_EnterReferralCode s_Instance = null;

	public static Box_EnterReferralCode instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (Box_EnterReferralCode)) as Box_EnterReferralCode;
				if (s_Instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}
			return s_Instance;
		}
	}
	
	void OnApplicationQuit() 
	{
		s_Instance = null;
	}
	
	protected override void Started()
	{
		base.Started();

		btnEnterCode.AddEventListener(gameObject, "onEnterCode", "onSelectionChanged");
		btnDontAsk.AddEventListener(gameObject, "onDontAsk", "onSelectionChanged");
	}

	private void onEnterCode()
	{
		// The length check runs on the untrimmed text, so surrounding spaces count toward the
		// six-character minimum.
		if (inputCode.text.Length <= 5)
		{
			UI_MessageBox.instance.Show (gameObject, "ID_Warning","ID_FieldValidatoion",MessageBoxType.OK, 1, true);
			return;
		}
		BusyIndicatorBox.instance.Show();
		PR_Referral.UpdateRefereeCode(inputCode.text.Trim(), callbackRefereeCode);
	}
	
	private void onDontAsk()
	{
		PR_Profile.NeverAddReferee = true;
		Hide();
	}
	
	protected int callbackRefereeCode(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			BusyIndicatorBox.instance.Hide();
			Hashtable result = new Hashtable();
			int code = -1;
			
			try
			{
				result = (Hashtable)MiniJSONL.jsonDecode(www.text);
				// A response without a code key shows nothing and leaves the box open. Any parse
				// or cast failure shows the raw response instead.
				if (result != null && result.ContainsKey("code"))
				{
					code = PR_Utility.ParseInt(result, "code");
					if (code == PR_Resource.HTTP_OK)
					{
						Hashtable player = PR_Utility.ParseHashtable(result, "player");
						Hashtable refereePlayer = PR_Utility.ParseHashtable(result, "referee_player");
						Hashtable refereeShop = PR_Utility.ParseHashtable(result, "referee_shop");
                        // The returned player replaces the stored profile before
                        // GlobalVariables.Player is refreshed.
                        PR_Profile.Player = player.toJson();
                        GlobalVariables.Player = PR_Player.Player;
						string name = PR_Utility.ParseString(refereePlayer, "name");
						// The referrer's name is taken from the referee player or, when that is
						// empty, from the referee shop.
						if (string.IsNullOrEmpty(name))
						name = PR_Utility.ParseString(refereeShop, "name");
						string title = Localisation.instance.GetText("ID_Successful");
						string detail = string.Format(Localisation.instance.GetText("ID_ReferralCodeSuccessful"), name);
						UI_MessageBox.instance.Show(null,title, detail, MessageBoxType.OK);
						Hide();
					}
					else
					{
						UI_MessageBox.instance.Show(null, "Error", www.text, MessageBoxType.OK);
					}
				}
			}
			catch (System.Exception)
			{
				UI_MessageBox.instance.Show(null, "Error", www.text, MessageBoxType.OK);
			}
			
			
		}
		else
		{
			UI_MessageBox.instance.Show(null, "Error", www.error, MessageBoxType.OK);
		}
		
		return 0;
	}
}
