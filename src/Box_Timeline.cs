/*
 * Shows the player's own activity and posts as a list of social posts. onRefresh requests up to
 * 100 items of the types activity and post for PR_User.PlayerProfile.userid, ordered on
 * updated_at. callbackRequests replaces dataList, reloads the scroller and warns when the result
 * is empty. Connection and server errors each show a message box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AldaRex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Box_Timeline : DashboardBox
{
	private static Box_Timeline mInstance = null;
	public static Box_Timeline Instance
	{
		get
		{
			if (mInstance == null) 
			{
				mInstance = FindObjectOfType(typeof(Box_Timeline)) as Box_Timeline;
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
		
		BusyIndicatorBox.Instance.Show();
		
		// Both post types go in one comma-separated string.
		PR_SocialPost.GetSocialPosts(PR_User.PlayerProfile.userid, string.Empty, "activity,post", "updated_at" , -1 , 0, 100 , callbackRequests);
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
				
				// The warning comes after the reload, so an empty answer still clears the old
				// list.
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
		// Button ID 1 opens the Socials tab of the dashboard; any other ID is ignored.
		if(1 == btnID)
		{
			Box_Dashboard.Instance.ShowTab(DashboarTabType.Socials);
		}
	}
}
