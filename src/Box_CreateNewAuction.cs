/*
 * Lets the user set a price in coins or gems for an item and submit it as a new auction. Show
 * picks the currency from the item. A "badge" offers both toggles and starts on gems, while an
 * "auction" item prices in the currency opposite its secondary type: 100 gems for "coin" or 1000
 * coins for "gem". The starting amount also becomes minAmount, the step for the minus and plus
 * buttons, and the double buttons move five steps. onCreateAuction sends the request, and on HTTP
 * OK the callback shows a success message, closes the box and fires the auction-created event.
 */
using UnityEngine;
using UnityEngine.UI;

using AldaRex;

using Newtonsoft.Json.Linq;

public class Box_CreateNewAuction : HUDBox 
{	
	#region singleton
	public static Box_CreateNewAuction instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_CreateNewAuction)) as Box_CreateNewAuction;
				
				if (s_Instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}
			return s_Instance;
		}
	}
	private void OnApplicationQuit()
	{
		s_Instance = null;
	}
	private static Box_CreateNewAuction s_Instance = null;
	#endregion

	public UI_Image imgIcon;

	public GameObject 	objCoins;	
	public GameObject 	objGems;	
	
	public UI_ToggleButton toggleCoins;
	public UI_ToggleButton toggleGems;
	
	public UI_Button btnMinus;
	public UI_Button btnDoubleMinus;
	public UI_Button btnPlus;
	public UI_Button btnDoublePlus;
	public UI_Button btnCreateAuction;
	
	public FontSelector txtTitle;
	public FontSelector txtAmount;
	
	PR_SellableItem sellableItem;

	/// <summary>
	/// curAmount is the price to send, minAmount is both the starting price and the step, and
	/// bIsCoin picks which currency field receives curAmount.
	/// </summary>
	int curAmount;
	int minAmount;
	bool bIsCoin;

	protected override void Started()
	{
		base.Started();

		toggleCoins.AddEventListener(gameObject, "onCoins");
		toggleGems.AddEventListener(gameObject, "onGems");
		
		btnMinus.AddEventListener(gameObject, "onMinus", "onSelectionChanged");
		btnDoubleMinus.AddEventListener(gameObject, "onDoubleMinus", "onSelectionChanged");
		btnPlus.AddEventListener(gameObject, "onPlus", "onSelectionChanged");
		btnDoublePlus.AddEventListener(gameObject, "onDoublePlus", "onSelectionChanged");
		btnCreateAuction.AddEventListener(gameObject, "onCreateAuction", "onSelectionChanged");
	}
	public void Show(PR_SellableItem sellableItem)
	{
		base.Show ();
		
		this.sellableItem = sellableItem;
		
		toggleCoins.gameObject.SetActive(false);
		toggleGems.gameObject.SetActive(false);
		objCoins.gameObject.SetActive(false);
		objGems.gameObject.SetActive(false);
		
		if(sellableItem.type == "badge")
		{
			toggleCoins.gameObject.SetActive(true);
			toggleGems.gameObject.SetActive(true);
			toggleGems.ToggleOnOff(true);
			// onGems is called directly so the gem default sets amount, step and currency as soon
			// as the box opens.
			onGems();
		}
		else if(sellableItem.type == "auction")
		{
			if(sellableItem.secondary_type == "coin")
			{
				curAmount = 100;
				objGems.gameObject.SetActive(true);
				bIsCoin = false;
			}
			else if(sellableItem.secondary_type == "gem")
			{
				curAmount = 1000;
				objCoins.gameObject.SetActive(true);
				bIsCoin = true;
			}
		}

		txtTitle.SetText(sellableItem.localised_title);
		imgIcon.LoadImage(sellableItem.images.ParseString("icon_url_300"), false, null);

		// Whatever amount was just chosen also becomes the step.
		minAmount				= curAmount;
		txtAmount.SetText(curAmount.ToString());
	}
	void onCoins()
	{
		objGems.gameObject.SetActive(false);
		objCoins.gameObject.SetActive(true);
		
		curAmount				= 1000;
		minAmount				= curAmount;
		txtAmount.SetText(curAmount.ToString());
		
		bIsCoin					= true;
	}
	void onGems()
	{
		objCoins.gameObject.SetActive(false);
		objGems.gameObject.SetActive(true);

		curAmount				= 100;
		minAmount				= curAmount;
		txtAmount.SetText(curAmount.ToString());
		
		bIsCoin					= false;
	}
	void onMinus()
	{
		// Example: with a step of 100, 150 becomes 50, and 50 becomes -50, which is clamped to 0.
		curAmount				-= minAmount;
		curAmount				 = Mathf.Clamp(curAmount, 0, 10000000);
		
		txtAmount.SetText(curAmount.ToString());
	}
	void onDoubleMinus()
	{
		// Five steps at once; for example, 1000 coins with a 1000 step goes to -4000 and is
		// clamped to 0.
		curAmount				-= minAmount * 5;
		curAmount				 = Mathf.Clamp(curAmount, 0, 10000000);
		
		txtAmount.SetText(curAmount.ToString());
	}
	void onPlus()
	{
		curAmount				+= minAmount;
		txtAmount.SetText(curAmount.ToString());
	}
	void onDoublePlus()
	{
		curAmount				+= minAmount * 5;
		txtAmount.SetText(curAmount.ToString());
	}
	void onCreateAuction()
	{
		int gems				= 0;
		int coins				= 0;
		string type				= sellableItem.type;
		string sell_item_id		= sellableItem.my_id;
		
		// Auction-type items send their secondary type as the type with an empty item id; other
		// items send their own type and id.
		if(sellableItem.type == "auction")
		{
			type				= sellableItem.secondary_type;
			sell_item_id		= string.Empty;
		}
		
		// The currency not chosen is sent as 0.
		if(bIsCoin)
		{
			coins				= curAmount;
		}
		else
		{
			gems				= curAmount;
		}
		
		BusyIndicatorBox.instance.ShowWithoutBackground();
		
		// 6 is the auction's duration.
		PR_Auction.CreateNewAuction(sellableItem.title.ParseString("en"), sellableItem.images.ParseString("icon_url_300"), type, 6, sellableItem.gems, sellableItem.credits, sell_item_id, gems, coins, callbackCreateAuction);
	}
	protected int callbackCreateAuction(WWW www)
	{		
		BusyIndicatorBox.instance.Hide();

		// When there is no transport error but the status is not HTTP OK, only the busy indicator
		// is hidden and the box stays open.
		if(string.IsNullOrEmpty(www.error))
		{
			BusyIndicatorBox.instance.Hide();
			
			int statusCode		= -1;
			JObject jData		= PR_Resource.LoadJData(www.text, out statusCode);
			if(statusCode == PR_Resource.HTTP_OK)
			{
				UI_MessageBox.instance.Show(null, "ID_Successful", "ID_NewAuctionCreated", MessageBoxType.OK, -1, true);
				Hide();
                PR_Events.FireAuctionCreatedEvent(true);
			}
		}
		else
		{
			UI_MessageBox.instance.Show(null, "Error", www.error, MessageBoxType.OK, -1, false);
		}

		return 0;
	}
}
