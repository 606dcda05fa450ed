/*
 * Lists the news categories as NewsCategoryItem objects spawned under parentItems. Enabling the
 * box allows refreshes, subscribes to the dashboard refresh event, loads at once and schedules
 * MakeCanInitialise after fInitialiseDelay; disabling unsubscribes. Each successful load despawns
 * the previous items and spawns one per category from the JSON array.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AldaRex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Box_CustomiseNews : DashboardBox
{
	private static Box_CustomiseNews mInstance = null;
	public static Box_CustomiseNews Instance
	{
		get
		{
			if (mInstance == null) 
			{
				mInstance = FindObjectOfType(typeof(Box_CustomiseNews)) as Box_CustomiseNews;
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

	public RectTransform parentItems;
	/// <summary>
	/// Set true in OnEnable; onRefresh does nothing while it is false.
	/// </summary>
	protected bool bCanRefresh;
	protected bool bIsCategoryUpdateNeeded;
	
	/// <summary>
	/// Category items now on screen; despawned and cleared before each rebuild.
	/// </summary>
	protected ArrayList arrNewsCategoryItem = new ArrayList();
	
	
	void OnEnable()
	{
		bCanRefresh = true;
		
		// Paired with the removal in OnDisable, so each enabled period holds one handler; without
		// it every re-enable would add another.
		PR_Events.OnDashboardRefresh += onDashboardRefresh;
		
		onRefresh();
		
		Invoke("MakeCanInitialise", fInitialiseDelay);
	}
	
	void OnDisable()
	{
		PR_Events.OnDashboardRefresh -= onDashboardRefresh;
	}
	
	private void onDashboardRefresh(bool forceRefresh)
	{
		// forceRefresh is ignored; only an active object reloads.
		if(this.gameObject.activeSelf)
		{
			onRefresh();
		}
	}
	
	protected void onRefresh()
	{
		if(!bCanRefresh)
		{
			//Refresh can be disabled
			return;
		}

		BusyIndicatorBox.Instance.Show();
		
		PR_News.GetCategories(callbackRequests);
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
				foreach (NewsCategoryItem item in arrNewsCategoryItem)
				{
					item.DeSpawn();
				}
				
				arrNewsCategoryItem.Clear();
				
				foreach (JObject data in dataArray)
				{
					PR_NewsCategory newsCategoryObj = new PR_NewsCategory(data);
					
					NewsCategoryItem newsCategoryItem = SpawnManager.Instance.SpawnNewsCategoryItem(Vector3.zero);
					// Each item is initialised before it is parented; SetParent with false keeps
					// its local layout values.
					newsCategoryItem.Initialise(newsCategoryObj);
					
					newsCategoryItem.transform.SetParent(parentItems, false);
					newsCategoryItem.transform.localScale = Vector3.one;
					
					arrNewsCategoryItem.Add(newsCategoryItem);
				}
			}
			else
			{
				// A non-OK code shows the raw response text, while a connection error shows the
				// connection message.
				UI_MessageBox.Instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		}
		else
		{
			UI_MessageBox.Instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		
		return 0;
	}
}
