/*
 * Shows the current boss fight. Show puts up placeholders, disables both buttons and requests the
 * first boss fight from the server. The callback stores the result globally and calls Initialise
 * to fill in the title, icon, reward and time left. A one-second repeating timer keeps the
 * time-left label current. Details opens Box_BossFightDetails with the same data, Fight records
 * this menu as the last one and opens the invites box, and back returns to the rooms menu.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using AldaRex;

public class Box_BossFight : HUDBox 
{
	private static Box_BossFight s_Instance = null;
	public static Box_BossFight instance {
		get 
		{
			if (s_Instance == null) 
			{
				s_Instance = FindObjectOfType(typeof (Box_BossFight)) as Box_BossFight;
				if (s_Instance == null) 
				{
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
				
			}
			
			return s_Instance;
		}
	}
	
	void OnApplicationQuit ()
	{
		s_Instance = null;
	}

	public Sprite defaultSprite;
	public UI_Image imgIcon;
	public GameObject objCoins;
	public GameObject objGems;
	public FontSelector txtTitle;
	public FontSelector txtDifficulty;
	public FontSelector txtTimeLeft;
	public FontSelector txtAmount;

	public UI_Button btnDetails;
	public UI_Button btnFight;

	protected override void Started ()
	{
		base.Started ();
		imgIcon.AssignDefault(defaultSprite);
		btnDetails.AddEventListener(gameObject, "onDetails", "onSelectionChanged");
		btnFight.AddEventListener(gameObject, "onFight", "onSelectionChanged");
	}

	protected override void onBack ()
	{
		Hide ();
		MainMenuManager.instance.CreateBox(MenuType.MoreRoomsMenu);
	}

	public override void Show ()
	{
		base.Show ();
		objCoins.SetActive(false);
		objGems.SetActive(false);
		txtTitle.SetText("------", false, ELanguage.None, false);
		txtDifficulty.SetText("------", false, ELanguage.None, false);
		txtTimeLeft.SetText("ID_NotStartedYet", true, ELanguage.None, false);
		// The buttons stay disabled until a boss fight has loaded, so they cannot reach onDetails
		// or onFight before bossFight is set.
		btnDetails.SetInteractable(false);
		btnFight.SetInteractable(false);

		BusyIndicatorBox.instance.ShowWithoutBackground();
		PR_BossFight.GetFirstBossFight(string.Empty, callbackBossFight);
	}

	private PR_BossFight bossFight;
	public void Initialise()
	{
		btnDetails.SetInteractable(true);
		btnFight.SetInteractable(true);
		txtTitle.Text = bossFight.localised_title;
		imgIcon.LoadImage(bossFight.images.ParseString("icon_url_300", false), false, null);
		int amount = 0;
		// Credits take precedence over gems; with neither above zero the amount shows 0 and both
		// reward icons stay hidden.
		if(bossFight.credits > 0)
		{
			objCoins.SetActive(true);
			amount = bossFight.credits;
		}
		else if (bossFight.gems > 0)
		{
			objGems.SetActive(true);
			amount = bossFight.gems;
		}
		txtAmount.SetText(amount.ToString(), false, ELanguage.None, false);
		// Holds the end date itself, not a duration; each tick recomputes the readable time left
		// from it.
		remainingTime = bossFight.end_date;
		txtTimeLeft.SetText(remainingTime.toHumanReadableTimeLeft(), true, ELanguage.None, false);
		// Cancelling first keeps repeated loads from stacking several timers.
		CancelInvoke ("ReduceTime");
		InvokeRepeating ("ReduceTime", 1, 1);
	}

	private System.DateTime remainingTime;
	void ReduceTime()
	{
		txtTimeLeft.SetText(remainingTime.toHumanReadableTimeLeft(), true, ELanguage.None, false);
	}

	void onDetails()
	{
		Hide ();
		Box_BossFightDetails.instance.Show(bossFight);
	}

	void onFight()
	{
		Hide ();
		GlobalVariables.lastMenu = MenuType.BossFightMenu;
		Box_BossFightInvites.instance.Show();
	}
	
	protected virtual int callbackBossFight (WWW www)
	{
		BusyIndicatorBox.instance.Hide();
		if (string.IsNullOrEmpty(www.error))
		{
			int statusCode = -1;
			JObject dic = PR_Resource.LoadJData(www.text, out statusCode);
			// Any status other than HTTP_OK leaves the placeholders and disabled buttons in place
			// and shows no message.
			if(statusCode==PR_Resource.HTTP_OK)
			{
				PR_BossFight bf = new PR_BossFight(dic);
				GlobalVariables.bossFight = bf;
				bossFight = bf;
				Initialise();
			}
		}
		else
		{
			if(!PR_Config.bReleaseVersion)
				Debug.Log(www.error);
			BusyIndicatorBox.instance.Hide();
			UI_MessageBox.instance.Show(gameObject, "Error", www.error, MessageBoxType.OK, -1, false);
		}
		
		return 0;
	}
}
