/*
 * Lists the player's scratch-card gifts. Each Show displays a busy indicator without a background
 * and fetches the first 20 player gifts. On an OK response the previous items are despawned, and
 * one ClaimedGiftItem is spawned under spawnPoint for each entry, built from its "gift" object.
 * Going back opens Box_MoreProfile.
 */
using UnityEngine;
using System.Collections;

using AldaRex;
using Newtonsoft.Json.Linq;

public class Box_ScratchCards : HUDBox
{
	private static Box_ScratchCards s_Instance = null; 
	
	public static Box_ScratchCards instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_ScratchCards)) as Box_ScratchCards;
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

	public RectTransform spawnPoint;

	/// <summary>
	/// Tracks the spawned items so the next successful fetch can despawn them before adding new
	/// ones.
	/// </summary>
	ArrayList itemList = new ArrayList();

	protected override void Started()
	{
		base.Started();
	}

	protected override void onBack()
	{
		base.onBack();
		Box_MoreProfile.instance.Show();
	}

	public override void Show()
	{
		base.Show();
		BusyIndicatorBox.instance.ShowWithoutBackground();
		PR_Gift.GetPlayerGifts(0, 20, callbackGifts);
	}

	int callbackGifts(WWW www)
	{
		BusyIndicatorBox.instance.Hide();
		if(string.IsNullOrEmpty(www.error))
		{
			int status = -1;
			JArray dataList = PR_Resource.LoadJDataArray(www.text, out status);
			
			if(status == PR_Resource.HTTP_OK)
			{
				// Old items are removed only after a successful response, so a failed refresh
				// leaves the previous list on screen.
				foreach(ClaimedGiftItem item in itemList)
				{
					item.DeSpawn();
				}
				itemList.Clear();
				
				foreach(JObject jObject in dataList)
				{
					PR_Gift gift = new PR_Gift(jObject.ParseHashtable("gift"));

					ClaimedGiftItem item = SpawnManager.instance.SpawnClaimedGiftItem();
					item.transform.SetParent(spawnPoint, false);
					item.transform.localScale = new Vector3(1, 1, 1);
					// Reset to a zero local position and unit scale so each item lays out from the
					// spawnPoint origin.
					item.transform.localPosition = new Vector3(0, 0, 0);
					item.Initialise(gift);
					itemList.Add(item);
				}
			}
			else
			{
				UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		}
		else
		{
			UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		return 0;
	}
}
