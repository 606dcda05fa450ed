/*
 * Emoji and gift picker. On the first Show it spawns 32 emoji buttons from the emojis sprites
 * under parentItems. Each Show also requests up to 20 in-game gifts sorted by "updated_at" until
 * one request succeeds, and the callback spawns one gift button per returned entry under
 * parentGifts. Picking an emoji hides the box and shows that emoji on the local player's avatar.
 * Picking a gift hides the box, shows a toast and stores the gift in GlobalVariables.ingameGift
 * for a later tap on a friend.
 */
using UnityEngine;

using AldaRex;
using Newtonsoft.Json.Linq;

public class Box_Emojis : HUDBox
{
	/// <summary>
	/// Cached singleton, found lazily by the instance getter and cleared in OnApplicationQuit.
	/// </summary>
	private static Box_Emojis s_Instance = null; 
	
	public static Box_Emojis instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_Emojis)) as Box_Emojis;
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

	bool bInitialised = false;
	bool bInitialisedGifts = false;

	public Transform parentItems;
	public Transform parentGifts;

	public Sprite[] emojis;

	public override void Show()
	{
		base.Show();

		// Emoji buttons stay parented under parentItems after the first spawn, so they are created
		// once and never rebuilt.
		if(!bInitialised)
		{
			bInitialised = true;
			InitialiseData();
		}

		// The flag is only set by a successful callback, so a failed gift fetch is retried on the
		// next Show.
		if(!bInitialisedGifts)
		{
			PR_IngameGift.GetIngameGifts(string.Empty, string.Empty, "updated_at", -1, 0, 20, callbackGifts);
		}
	}

	void InitialiseData()
	{
		// emojis must hold at least 32 sprites. Each index is cast to the Emoji enum, so i = 3
		// pairs (Emoji)3 with emojis[3].
		for(int i=0;i<32;i++)
		{
			btnEmoji item = SpawnManager.instance.SpawnBtnEmoji();
			item.Initialise(gameObject, (Emoji)i, emojis[i]);
			item.transform.SetParent(parentItems, false);

			// SetParent with false keeps the prefab's local transform, so scale is reset
			// explicitly to 1.
			item.transform.localScale = new Vector3(1, 1, 1);
		}
	}

	void InitialiseGifts(JArray dataList)
	{
		foreach(JObject jObject in dataList)
		{
			PR_IngameGift ingameGift = new PR_IngameGift(jObject);
			
			btnGift item = SpawnManager.instance.SpawnBtnGift();
			item.Initialise(gameObject, ingameGift);
			item.transform.SetParent(parentGifts, false);
			item.transform.localScale = new Vector3(1, 1, 1);
		}
	}

	void onEmojiClicked(int emojiType)
	{
		Hide();

		AvaterManager.instance.ShowEmoji(PhotonNetwork.player, emojiType);
	}

	void onGiftClicked(PR_IngameGift ingameGift)
	{
		Hide();
		
		ToastBox.instance.Show("ID_TapFriendToSendGift", false);

		GlobalVariables.ingameGift = ingameGift;
	}

	/// <summary>
	/// Both failure paths show a message box: the raw response text for a non-OK status, or the
	/// transport error otherwise. The return value is always 0.
	/// </summary>
	protected virtual int callbackGifts(WWW www)
	{
		if(string.IsNullOrEmpty(www.error))
		{
			int status = -1;
			JArray dataList = PR_Resource.LoadJDataArray(www.text, out status);
			
			if(status == PR_Resource.HTTP_OK)
			{
				InitialiseGifts(dataList);
				bInitialisedGifts = true;
			}
			else
			{
				UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		}
		else
		{
			if(!PR_Config.bReleaseVersion)
				Debug.Log(www.error);
			
			UI_MessageBox.instance.Show(gameObject, "Error", www.error, MessageBoxType.OK, -1, false);
		}
		return 0;
	}
}
