/*
 * Loads news in the "international" category into the list and scroller inherited from
 * DashboardBox when the base class triggers a refresh. onRefresh shows the busy indicator and
 * starts the request, and callbackRequests hides it, rebuilds dataList from the JSON array and
 * reloads the scroller.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AldaRex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Box_InternationalNews : DashboardBox
{
	private static Box_InternationalNews mInstance = null;
	/// <summary>
	/// Found with FindObjectOfType on first use and then cached; logs and returns null if absent.
	/// </summary>
	public static Box_InternationalNews Instance
	{
		get
		{
			if (mInstance == null) 
			{
				mInstance = FindObjectOfType(typeof(Box_InternationalNews)) as Box_InternationalNews;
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
		// A set bDontRefresh cancels this one refresh and is reset, so the next call loads.
		if(!bCanRefresh || GlobalVariables.bDontRefresh)
		{
			if(GlobalVariables.bDontRefresh)
			{
				GlobalVariables.bDontRefresh = false;
			}
			
			//Refresh can be disabled
			return;
		}

		BusyIndicatorBox.Instance.Show();
		
		// 20 items from offset 0, ordered on posted_at.
		PR_News.GetNews("international", "posted_at" , -1 , 0, 20, callbackRequests);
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
				// Errors and non-OK codes skip this block and leave the previous list shown.
				dataList.Clear();
		
				foreach (JObject data in dataArray)
				{
					PR_News newsObj = new PR_News(data);
					dataList.Add(newsObj);
				}

				scroller.ReloadData();
			}
			else
			{
			}
		}
		else
		{
		}
		
		return 0;
	}
}
