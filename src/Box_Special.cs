/*
 * Fills a shop panel with in-app purchase items read from the "iap_cars" and "iap_tickets" arrays
 * of the loaded configuration. This happens once, on the first show. A car is skipped when its sku
 * occurs anywhere in the player's item list string, while tickets are always spawned. Each spawned
 * item is parented under its section, kept at local origin and unit scale. The back action either
 * just hides the panel or reopens the last menu, depending on the flag passed to Show(bool).
 */
using Newtonsoft.Json.Linq;
using AldaRex;
using UnityEngine;
using UnityEngine.UI;

public class Box_Special : HUDBox
{
	public TextAsset configCars;
	public TextAsset configTickets;
	public TextAsset configExperiences;

	public RectTransform parentCars;
	public RectTransform parentTickets;

	public JArray dataListCars { get; set; }
	public JArray dataListTickets { get; set; }
	public JArray dataListExps { get; set; }

	bool bHideOnly = false;

	#region " Singleton "

	private static Box_Special s_Instance = null;
	public static Box_Special instance
	{
		get
		{
			// lazy initialization
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_Special)) as Box_Special;

				if (s_Instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}

			return s_Instance;
		}
	}

	public static Box_Special Instance
	{
		get { return instance; }
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	#endregion

	/// <summary>
	/// These overrides do not call the base class, so its Awaked and Started work does not run for
	/// this box.
	/// </summary>
	protected override void Awaked()
	{
	}

	protected override void Started()
	{
	}

	public override void Show()
	{
		base.Show();

		Initialise();
	}

	bool bInitialised = false;
	void Initialise()
	{
		if (!bInitialised)
		{
			dataListCars = PR_Utility.ParseArray(MyConfigurationsManager.instance.Configuration, "iap_cars");
			dataListTickets = PR_Utility.ParseArray(MyConfigurationsManager.instance.Configuration, "iap_tickets");
			string strList = PR_Player.Player.itemListString();
			// For special Items
			foreach (JObject json in dataListCars)
			{
				IAPItem data = new IAPItem(json);

				// This is a substring test on one string, so a sku that is part of a longer owned
				// sku also counts as owned.
				if (!strList.Contains(data.sku))
				{
					ShopItem item = SpawnManager.instance.SpawnShopItemLarge(Vector3.zero);
					item.Initialise(data);
					item.transform.SetParent(parentCars, false);
					item.transform.localPosition = new Vector3(0, 0, 0);
					item.transform.localScale = new Vector3(1, 1, 1);
				}
			}
			// For tickets
			foreach (JObject json in dataListTickets)
			{
				IAPItem data = new IAPItem(json);
				
				ShopItem item = SpawnManager.instance.SpawnShopItem(Vector3.zero);
				item.Initialise(data);

				item.transform.SetParent(parentTickets, false);
				item.transform.localPosition = new Vector3(0, 0, 0);
				item.transform.localScale = new Vector3(1, 1, 1);
			}

			bInitialised = true;
		}
	}

	public void Show(bool bHideOnly)
	{
		base.Show();

		if (!bInitialised)
		{
			Initialise();
		}

		// The flag is stored after setup, and onBack resets it to false once used.
		this.bHideOnly = bHideOnly;
	}

	protected override void onBack()
	{
		Hide();
		if (!bHideOnly)
		{
			MainMenuManager.instance.CreateBox(GlobalVariables.lastMenu);
		}
		bHideOnly = false;
	}
}
