/*
 * Panel listing the games the user has played that are not installed. OnEnable subscribes to
 * PR_Events.onDashboardRefresh and triggers a refresh. Each refresh clears bInitialised and
 * schedules InitialiseGames half a second later. InitialiseGames despawns the previous GameItems
 * and spawns one per qualifying game under parentItems. OnDisable unsubscribes, so refresh events
 * are handled only while the panel is enabled.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json.Linq;
using AldaRex;
public class Box_MyGames : MonoBehaviour 
{
	#region SINGLETON PATTERN
	private static Box_MyGames s_Instance = null;
	public static Box_MyGames instance {  
		get {
			if(s_Instance == null)
			{
				s_Instance = (Box_MyGames) FindObjectOfType(typeof(Box_MyGames));

				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			
			return s_Instance;
		}
	}
	void OnApplicationQuit() 
	{
		s_Instance = null;
	}
	#endregion

	#region Override
	/// <summary>
	/// bCanInitialise is set before onRefresh so that the first refresh is not skipped.
	/// </summary>
	void OnEnable ()
	{
		bCanInitialise = true;
		PR_Events.onDashboardRefresh += onDashboardRefresh;
		onRefresh ();
		Invoke ("MakeCanInitialise", 0.2f);
	}
	void OnDisable ()
	{
		PR_Events.onDashboardRefresh -= onDashboardRefresh;
	}

	void MakeCanInitialise ()
	{
		bCanInitialise = true;
	}

	/// <summary>
	/// The event is ignored while the GameObject is inactive.
	/// </summary>
	void onDashboardRefresh (bool val)
	{
		if(gameObject.activeSelf)
			onRefresh ();
	}

	protected void	onRefresh ()
	{
		if (!bCanInitialise)
			return;

		bInitialised = false;
		// Each refresh within the delay schedules its own call. The first call rebuilds and sets
		// bInitialised, so later calls find it true and do nothing.
		Invoke ("InitialiseGames", 0.5f);
	}
	#endregion

	#region Other
	public RectTransform parentItems;

	protected bool bCanInitialise;
	protected bool bInitialised;
	protected ArrayList itemsList = new ArrayList();
	void InitialiseGames ()
	{
		// onRefresh resets bInitialised, so each refresh rebuilds the list.
		if (!bInitialised) 
		{
			foreach(GameItem item in itemsList)
			{
				item.DeSpawn ();
			}
			itemsList.Clear ();

			ArrayList gamesPlayed = PR_User.GamesPlayed;
			foreach (PR_Game game in gamesPlayed) 
			{
				if(game.IsInstalled == false)
				{
					GameItem gameItem = SpawnManager.instance.SpawnGameItem (Vector3.zero);
					gameItem.FillData (game);
					// SetParent with false keeps local values, and scale is then reset to 1 so
					// items fit the layout.
					gameItem.transform.SetParent (parentItems, false);
					gameItem.transform.localScale = new Vector3 (1, 1, 1);

					itemsList.Add(gameItem);
				}
			}
			bInitialised = true;
		}
	}
	#endregion
}
