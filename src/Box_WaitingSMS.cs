/*
 * Waits for an SMS purchase to credit gems. Show snapshots the current gems, shrinks the back
 * button away and scales it back after 7 seconds, and closes the box after 10 seconds through
 * onBack. Closing also refreshes the player data. callBackRefresh compares the refreshed gems with
 * the snapshot and congratulates the player on any gain.
 */
using UnityEngine;
using AldaRex;
using DG.Tweening;
using Newtonsoft.Json.Linq;

public class Box_WaitingSMS : HUDBox
{
	private static Box_WaitingSMS s_Instance = null; 
	
	public static Box_WaitingSMS instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_WaitingSMS)) as Box_WaitingSMS;
				if (s_Instance == null)
				{
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}
			return s_Instance;
		}
	}
	
	private void OnApplicationQuit()
	{
		s_Instance = null;
	}

	/// <summary>
	/// Gem count at Show, used to work out how many gems arrived.
	/// </summary>
	long oldGems;

	public override void Show()
	{
		base.Show();
		oldGems = GlobalVariables.Player.gems;
		
		// Cancel button
		btnBack.transform.DOScale(0, 0.5f).SetEase(Ease.OutQuart);
		// The delay holds the button hidden, so cancelling only becomes possible about 7 seconds
		// after the box opens.
		btnBack.transform.DOScale(1, 0.5f).SetDelay(7.0f).SetEase(Ease.OutQuart);
		// Closes the box automatically after 10 seconds by calling onBack by name.
		Invoke("onBack", 10.0f);
	}

	protected override void onBack()
	{
		Hide();
		
		PR_Player.RefreshPlayerData(null);
	}
	
	protected int callBackRefresh(WWW www)
	{
		if(string.IsNullOrEmpty(www.error))
		{
			int status = -1;
			JObject jObject = PR_Resource.LoadJData(www.text, out status);
			
			if(status == 200)
			{
				// For example, 120 gems at Show and 150 now gives 30 received. Zero or less shows
				// nothing.
				long receivedGems = GlobalVariables.Player.gems - oldGems;
				if(receivedGems > 0)
				{
					UI_MessageBox.instance.Show(gameObject, Localisation.instance.GetText("ID_Congratulations"), string.Format(Localisation.instance.GetText("ID_GemsAddeed"), receivedGems), MessageBoxType.OK, -1, false);
				}
			}
			else
			{
				// A non-200 status shows the out-of-sync warning with no owner object.
				UI_MessageBox.instance.Show(null, "ID_Warning", "ID_OutOfSync", MessageBoxType.OK, 1, true);
			}
		}
		return 0;
	}
}
