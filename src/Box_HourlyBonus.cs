/*
 * Runs the hourly bonus. Show disables the claim button and asks the server whether a bonus is
 * due. The check callback then either enables claiming or shows the remaining time from the
 * server's message. A successful claim adds 600 credits, syncs the hourly login time and schedules
 * a local reminder 7200 seconds, two hours, ahead.
 */
using UnityEngine;
using System.Collections;
using System;
using AldaRex;

public class Box_HourlyBonus : HUDBox
{
	public FontSelector txtTime;
    public UI_Button btnClaim;
	/// <summary>
	/// Guards onClaim, so taps made before the server confirms availability send no request.
	/// </summary>
	private bool bCanClaim;
	
	private static Box_HourlyBonus s_Instance = null;
	
	public static Box_HourlyBonus instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (Box_HourlyBonus)) as Box_HourlyBonus;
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
		btnClaim.AddEventListener(gameObject, "onClaim", "onSelectionChanged");
	}
	
	
	
	public override void Show()
	{
		base.Show();
		btnClaim.SetInteractable(false);
		PR_Player.CheckHourlyBonus(callbackHourlyBonus);
	}
	
	private void onClaim()
	{
		if (!bCanClaim)
			return;

		BusyIndicatorBox.instance.Show();
		PR_Player.ClaimHourlyBonus(callbackHourlyBonusClaim);
	}
	
	private int callbackHourlyBonus(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			int code = -1;
			Hashtable result = PR_Resource.LoadData(www.text, out code);
			if (code == PR_Resource.HTTP_OK)
			{
				btnClaim.SetInteractable(true);
				txtTime.SetText("ID_Ready", true, ELanguage.None, false);
				bCanClaim = true;
			}
			else
			{
				Hashtable response = (Hashtable)MiniJSONL.jsonDecode(www.text);
				// The server message is shown with " left" appended; for example "45 minutes"
				// becomes "45 minutes left".
				txtTime.SetText(PR_Utility.ParseString(response, "message") + " left", false, ELanguage.None, false);
			}
		}
		
		// A transport error leaves the button disabled and the time text unchanged.
		return 0;
	}
	
	private int callbackHourlyBonusClaim(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			int code = -1;
			Hashtable result = PR_Resource.LoadData(www.text, out code);
			if (code == PR_Resource.HTTP_OK)
			{
				btnClaim.SetInteractable(false);
				bCanClaim = false;
				Hide();
				// The credit amount is fixed here and repeated in the reminder text below.
				int credits = 600;
				PR_PlayerBase.AddCredits(credits, "hourly_bonus", PR_Config.instance.appSKU, null);
				// The busy indicator shown in onClaim stays up until callbackSync hides it after
				// this request.
				PR_Player.UpdateHourlyLoginSyncedTime(callbackSync);
				string message = string.Format (Localisation.instance.GetText ("ID_HourlyLoginBonusReady",ELanguage.Myanmar_Zawgyi), 600);

				PR_PushNotificationsManager.instance.ScheduleLocalNotifications(
					System.DateTime.Now.AddSeconds(7200),
					message,
					null, true);
			}
			else
			{
				BusyIndicatorBox.instance.Hide();
				Hashtable response = (Hashtable)MiniJSONL.jsonDecode(www.text);
				txtTime.SetText(PR_Utility.ParseString(response, "message") + " left", false, ELanguage.None, false);
			}
		}
		
		return 0;
	}
	
	private int callbackSync(WWW www)
	{
		BusyIndicatorBox.instance.Hide();
		return 0;
	}
	
}
