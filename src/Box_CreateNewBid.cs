/*
 * Lets the user bid on an auction in a single currency. Show sets the currency, starting bid and
 * step from the auction's current bids and minimums. The minus and plus buttons move by one step,
 * and the double buttons by five. onCreateNewBid sends the amount in the chosen currency, and on
 * HTTP OK the callback shows a toast, fires the bid event and closes the box.
 */
using UnityEngine;
using UnityEngine.UI;

using AldaRex;

using Newtonsoft.Json.Linq;

public class Box_CreateNewBid : HUDBox 
{	
	#region singleton
	public static Box_CreateNewBid instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_CreateNewBid)) as Box_CreateNewBid;
				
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
	private static Box_CreateNewBid s_Instance = null;
	#endregion
	
	public GameObject 	objCoins;	
	public GameObject 	objGems;	
	
	public UI_Button btnMinus;
	public UI_Button btnDoubleMinus;
	public UI_Button btnPlus;
	public UI_Button btnDoublePlus;
	public UI_Button btnCreateNewBid;
	
	public FontSelector txtTitle;
	public FontSelector txtAmount;
	
	PR_Auction auction;

	/// <summary>
	/// stepAmount is a tenth of the auction's minimum in the chosen currency, and curAmount is the
	/// bid that will be sent.
	/// </summary>
	int stepAmount;
	int curAmount;
	bool bIsCoin;
		
	protected override void Started()
	{
		base.Started();

		btnMinus.AddEventListener(gameObject, "onMinus", "onSelectionChanged");
		btnDoubleMinus.AddEventListener(gameObject, "onDoubleMinus", "onSelectionChanged");
		btnPlus.AddEventListener(gameObject, "onPlus", "onSelectionChanged");
		btnDoublePlus.AddEventListener(gameObject, "onDoublePlus", "onSelectionChanged");
		btnCreateNewBid.AddEventListener(gameObject, "onCreateNewBid", "onSelectionChanged");
	}
	public void Show(PR_Auction auction)
	{
		base.Show ();
		
		this.auction = auction;
		
		curAmount		= 0;
		objCoins.gameObject.SetActive(false);
		objGems.gameObject.SetActive(false);
		
		txtTitle.SetText(auction.title);
		
		// With no bids yet, coins are used when a credit minimum exists, otherwise gems. Example:
		// a minimum of 500 credits gives a first bid of 550 and a step of 50. Integer division
		// makes the step 0 for minimums under 10.
		if(auction.highest_bid_credits == 0 && auction.highest_bid_gems == 0)
		{
			if(auction.minimum_credits > 0)
			{
				objCoins.gameObject.SetActive(true);
				curAmount 				= curAmount + auction.minimum_credits + (auction.minimum_credits / 10);
				stepAmount				= auction.minimum_credits / 10;
				bIsCoin					= true;
			}
			else
			{
				objGems.gameObject.SetActive(true);
				curAmount				= curAmount + auction.minimum_gems + (auction.minimum_gems / 10);
				stepAmount				= auction.minimum_gems / 10;
				bIsCoin					= false;
			}
		}
		else
		{
			// When both highest bids are above zero, the gem block runs second, so gems win and
			// both icons are shown.
			if(auction.highest_bid_credits > 0)
			{
				objCoins.gameObject.SetActive(true);
				stepAmount 				= auction.minimum_credits / 10;
				// Example: a highest bid of 1200 starts the new bid at 1320, while the step still
				// comes from the minimum.
				curAmount 				= auction.highest_bid_credits + (auction.highest_bid_credits / 10);
				bIsCoin					= true;
			}
			if(auction.highest_bid_gems > 0)
			{
				objGems.gameObject.SetActive(true);
				stepAmount 				= auction.minimum_gems / 10;
				curAmount 				= auction.highest_bid_gems + (auction.highest_bid_gems / 10);
				bIsCoin					= false;
			}
		}
			
		txtAmount.SetText(curAmount.ToString());
	}
	void onMinus()
	{
		curAmount				-= stepAmount;
		// The amount never goes below one step. For example, with a step of 50, 80 becomes 30 and
		// is raised to 50.
		curAmount				 = Mathf.Clamp(curAmount, stepAmount, 10000000);
		
		txtAmount.SetText(curAmount.ToString());
	}
	void onDoubleMinus()
	{
		curAmount				-= stepAmount * 5;
		curAmount				 = Mathf.Clamp(curAmount, stepAmount, 10000000);
		
		txtAmount.SetText(curAmount.ToString());
	}
	void onPlus()
	{
		curAmount				+= stepAmount;
		txtAmount.SetText(curAmount.ToString());
	}
	void onDoublePlus()
	{
		curAmount				+= stepAmount * 5;
		txtAmount.SetText(curAmount.ToString());
	}
	void onCreateNewBid()
	{
		BusyIndicatorBox.instance.ShowWithoutBackground();
		
		int coins				= 0;
		int gems				= 0;
		
		// The currency not chosen is sent as 0.
		if(bIsCoin)
		{
			coins				= curAmount;
		}
		else
		{
			gems				= curAmount;
		}
		
		PR_Auction.CreateNewBid(auction.my_id, gems, coins, callbackCreateNewBid);
	}
	protected int callbackCreateNewBid(WWW www)
	{		
		BusyIndicatorBox.instance.Hide();
		
		// A response that is not HTTP OK without an error leaves the box open with only the
		// indicator hidden.
		if(string.IsNullOrEmpty(www.error))
		{
			BusyIndicatorBox.instance.Hide();
			
			int statusCode		= -1;
			JObject jData		= PR_Resource.LoadJData(www.text, out statusCode);
			if(statusCode == PR_Resource.HTTP_OK)
			{
				ToastBox.instance.Show("ID_NewBidCreated", false);
				PR_Events.FireAuctionBidEvent(true);
				Hide();
			}
		}
		else
		{
			UI_MessageBox.instance.Show(null, "Error", www.error, MessageBoxType.OK, -1, false);
		}
		
		return 0;
	}
}
