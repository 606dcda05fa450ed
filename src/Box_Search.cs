/*
 * Searches users by the typed text and lists the matches in the inherited scroller. The search
 * button calls onSearch, which refuses empty input and otherwise requests up to 100 users from
 * offset 0. callbackFindUsers rebuilds dataList from the JSON array, leaving out the player's own
 * profile.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AldaRex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Box_Search : DashboardBox
{
	private static Box_Search mInstance = null;
	public static Box_Search Instance
	{
		get
		{
			if (mInstance == null) 
			{
				mInstance = FindObjectOfType(typeof(Box_Search)) as Box_Search;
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
	
	public InputField inputFieldText;
	public UI_Button btnSearch;
	public Transform spawnPointUsers;
	
	ArrayList arrFriendSpawnedObject = new ArrayList();
	
	
	void Start()
	{
		// The handler is named by a string, so it must match the onSearch method name.
		btnSearch.AddEventListener(gameObject, "onSearch", "onSelectionChanged");
	}
	
	
	void onSearch()
	{
		if(inputFieldText.text == string.Empty)
		{
			UI_MessageBox.Instance.Show(gameObject, "Warning!", "No search texts provided", MessageBoxType.OK);
		}
		else
		{
			BusyIndicatorBox.Instance.Show();
			
			// Requests up to 100 matches from offset 0 for the typed text.
			PR_User.FindUser(inputFieldText.text, true, 0, 100, callbackFindUsers);
		}
	}
	
	private int callbackFindUsers(WWW www)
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
				// On a connection error or non-OK code the previous results stay and no message is
				// shown.
				dataList.Clear();
		
				foreach (JObject data in dataArray)
				{
					PR_User user = new PR_User (data);
					
					// Comparing with PR_User.PlayerProfile.userid keeps the player out of their
					// own results.
					if (user.userid != PR_User.PlayerProfile.userid)
					{
						dataList.Add(user);
					}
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
