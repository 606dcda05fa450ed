/*
 * Shows social posts of type notifications from the profiles in PR_User.arrNotificationProfileIDs.
 * onRefresh turns that array into a list and requests up to 100 posts ordered on updated_at.
 * callbackRequests rebuilds dataList from the JSON array, reloads the scroller and warns when
 * nothing came back. Connection and server errors each show a message box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AldaRex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Box_Notifications : DashboardBox
{
	private static Box_Notifications mInstance = null;
	public static Box_Notifications Instance
	{
		get
		{
			if (mInstance == null) 
			{
				mInstance = FindObjectOfType(typeof(Box_Notifications)) as Box_Notifications;
				if (mInstance == null)
				{
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}
			return mInstance;
		}
	}
	
	void OnApplicationQuit () 
	{
		mInstance = null;
	}

	
	protected override void onRefresh ()
	{
		if(!bCanRefresh)
		{
			//Refresh can be disabled
			return;
		}
		
		// The IDs are read on every refresh, so changes to the array apply on the next load.
		List<string> profileList = PR_Extensions.toList<string>(PR_User.arrNotificationProfileIDs);
		
		BusyIndicatorBox.Instance.Show();
		
		PR_SocialPost.GetSocialPosts(profileList, string.Empty, "notifications", "updated_at" , -1 , 0, 100 , callbackRequests);
	}
	
	
	private int callbackRequests(WWW www)
	{
		BusyIndicatorBox.Instance.Hide();
		
		if(string.IsNullOrEmpty(www.error))
		{
			//Recieved data from server
			//Handle resource availble, get response code
			int responseCode = -1;
			JArray dataArray = PR_Resource.LoadJDataArray(www.text, out responseCode);
			
			//If process was successful then continue getting data
			if(responseCode == PR_Resource.HTTP_OK)
			{
				dataList.Clear();
		
				foreach (JObject data in dataArray)
				{
					PR_SocialPost spObj = new PR_SocialPost(data);
					
					dataList.Add(spObj);
				}

				scroller.ReloadData();
				
				// The warning follows the reload, so an empty result first clears the list on
				// screen.
				if (dataArray.Count <= 0)
				{
					UI_MessageBox.Instance.Show(gameObject, "ID_Warning", "ID_NoSocialPosts", MessageBoxType.OK_CANCEL, 1, true);
				}
			}
			else
			{
				UI_MessageBox.Instance.Show(gameObject, "Error", www.text, MessageBoxType.OK);
			}
		}
		else
		{
			UI_MessageBox.Instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		
		return 0;
	}
	
	private void onMessageBoxOKClicked(int btnID)
	{
		// Button ID 1 switches the dashboard to the Socials tab; other IDs do nothing.
		if(1 == btnID)
		{
			Box_Dashboard.Instance.ShowTab(DashboarTabType.Socials);
		}
	}
}
