/*
 * Shop screen with category tabs. Every show path and tab press goes through LoadItems. LoadItems
 * despawns the current items and remembers the type, then either builds items from the local IAP
 * list or requests them remotely for callbackItems to spawn. Balances are read from
 * GlobalVariables.Player and refreshed by the player refresh event while the box is active. onBack
 * either only hides, returns to the dashboard, or recreates the last menu.
 */
using UnityEngine;
using System.Collections;
using AldaRex;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine.UI;

public class Box_Shop : BottomTabBox
{
    public UI_ToggleButton                             btnGems;
    public UI_ToggleButton                             btnCoins;
    public UI_ToggleButton                             btnBadges;
    public UI_ToggleButton                             btnHouses;
    public UI_ToggleButton                             btnCars;
    public UI_ToggleButton                             btnStickers;
    public RectTransform                               parentItems;
    public FontSelector                                txtCoins;
    public FontSelector                                txtGems;

    /// <summary>
    /// Set by Show(bool). When true, back only hides the box, and the flag is reset there.
    /// </summary>
    private bool bHideOnly = false;
    private bool bInitialised = false;


    /// <summary>
    /// The current tab, also read by callbackItems to choose the parsing. The plain Show reloads
    /// it, so the shop reopens on the last tab, or the default type on first use.
    /// </summary>
    private ShopItemType                               shopItemType;
    /// <summary>
    /// Counts the loads; a reply to a load that another has followed is left out.
    /// </summary>
    private int                                        loadCount = 0;
    private ArrayList                                  itemsList = new ArrayList();

    private static Box_Shop                            s_Instance = null;

    public static Box_Shop instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_Shop)) as Box_Shop;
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

    /// <summary>
    /// Tab handlers are bound by method name strings, so the on* methods must keep these names.
    /// </summary>
    protected override void Started()
    {
        base.Started();

        btnGems.AddEventListener(this.gameObject, "onGems", string.Empty);
        btnCoins.AddEventListener(this.gameObject, "onCoins", string.Empty);
        btnBadges.AddEventListener(this.gameObject, "onBadges", string.Empty);
        btnHouses.AddEventListener(this.gameObject, "onHouses", string.Empty);
        btnCars.AddEventListener(this.gameObject, "onCars", string.Empty);
        btnStickers.AddEventListener(this.gameObject, "onStickers", string.Empty);
    }

    public override void Show()
    {
        base.Show();

        txtCoins.SetText(GlobalVariables.Player.credits.ToString(), false);
        txtGems.SetText(GlobalVariables.Player.gems.ToString(), false);

        // IAP is initialised only by the plain Show, and is skipped for one network country code.
        if (PR_NativeWrapper.NetworkCountryISO != "mm")
        {
            PR_IAPManager.instance.InitialiseIAP();
        }

        LoadItems(shopItemType);
    }

    /// <summary>
    /// Reloads the last used tab. The flag it stores decides whether back only hides the box.
    /// </summary>
    public override void Show(bool bHideOnly)
    {
        base.Show();

        txtCoins.SetText(GlobalVariables.Player.credits.ToString(), false);
        txtGems.SetText(GlobalVariables.Player.gems.ToString(), false);

        this.bHideOnly = bHideOnly;

        LoadItems(shopItemType);
    }

    public void Show(ShopItemType shopItemType)
    {
        base.Show();

        txtCoins.SetText(GlobalVariables.Player.credits.ToString(), false);
        txtGems.SetText(GlobalVariables.Player.gems.ToString(), false);

        this.shopItemType = shopItemType;

        LoadItems(shopItemType);
    }

    /// <summary>
    /// Subscribing on enable and unsubscribing on disable keeps the static event from calling into
    /// a disabled or destroyed box.
    /// </summary>
    protected override void OnScriptEnable()
    {
        base.OnScriptEnable();

        PR_Events.onPlayerRefresh += this.onPlayerRefresh;
    }

    protected override void OnScriptDisable()
    {
        base.OnScriptDisable();

        PR_Events.onPlayerRefresh -= this.onPlayerRefresh;
    }

    void onPlayerRefresh(bool val)
    {
        // When the box is enabled but not active, the event changes nothing, including the busy
        // indicator.
        if (!bActive) return;

        BusyIndicatorBox.instance.Hide();

        txtCoins.SetText(GlobalVariables.Player.credits.ToString(), false);
        txtGems.SetText(GlobalVariables.Player.gems.ToString(), false);
    }

    void onGems()
    {
        LoadItems(ShopItemType.Gems);
    }

    void onCoins()
    {
        LoadItems(ShopItemType.Coins);
    }

    void onBadges()
    {
        LoadItems(ShopItemType.Badges);
    }

    void onHouses()
    {
        LoadItems(ShopItemType.Houses);
    }

    void onCars()
    {
        LoadItems(ShopItemType.Cars);
    }

    void onStickers()
    {
        LoadItems(ShopItemType.Stickers);
    }

    void LoadItems(ShopItemType type)
    {
        // Old items are despawned first, so two types are never mixed. For a remote type the list
        // stays empty until the reply arrives.
        foreach (ShopItem item in itemsList)
        {
            item.DeSpawn();
        }
        itemsList.Clear();

        Debug.Log("Loading type : " + type);
        shopItemType = type;
        // Each load takes a new number, and the callback compares it with loadCount when the reply
        // arrives. For example, pressing Badges then Cars makes loads 1 and 2. A late badge reply
        // carries 1, which differs from 2, so it returns 0 and leaves the list alone.
        int load = ++loadCount;
        Func<WWW, int> callback = www => load == loadCount ? callbackItems(www) : 0;

        // Coins and the default type come from the local IAP configuration, so no busy indicator
        // is needed (one left by a remote load is taken down); everything else is fetched remotely.
        if (type == ShopItemType.Coins || type == default(ShopItemType) || type == ShopItemType.None)
        {
            BusyIndicatorBox.instance.Hide();
            // The IAP list is read synchronously, so its items exist as soon as LoadItems returns.
            // Any spawn that returns null is skipped.
            JArray arr = MyConfigurationsManager.instance.GetIAPList(type);

            foreach (JObject obj in arr)
            {
                IAPItem item = new IAPItem(obj);

                ShopItem shopItem = SpawnManager.instance.SpawnShopItem(Vector3.zero);

                if (shopItem != null)
                {
                    shopItem.Initialise(item);
                    shopItem.transform.SetParent(parentItems, false);
                    shopItem.transform.localPosition = new Vector3(0, 0, 0);
                    shopItem.transform.localScale = new Vector3(1, 1, 1);

                    itemsList.Add(shopItem);
                }
            }
        }
        else if (type == ShopItemType.Stickers)
        {
            BusyIndicatorBox.instance.ShowWithoutBackground();

            // Stickers use the sticker group query. Badges, houses and cars use the sellable item
            // query with their type name. All pass the same sort and paging arguments and the
            // guarded callback.
            PR_StickerGroup.GetItems("updated_at", -1, 0, 20, callback);
        }
        else
        {
            BusyIndicatorBox.instance.ShowWithoutBackground();

            switch(type)
            {
                case ShopItemType.Badges:
                    PR_SellableItem.GetItems("badge", true, "updated_at", -1, 0, 20, callback);
                    break;
                case ShopItemType.Houses:
                    PR_SellableItem.GetItems("house", true, "updated_at", -1, 0, 20, callback);
                    break;
                case ShopItemType.Cars:
                    PR_SellableItem.GetItems("car", true, "updated_at", -1, 0, 20, callback);
                    break;
            }                    
        }
    }

    /// <summary>
    /// Hide runs first in every case. With bHideOnly set, the flag is cleared and nothing opens. A
    /// last menu of Dashboard shows the dashboard box. A last menu of Shop becomes the main menu,
    /// so back does not reopen the shop. Any other last menu is created again.
    /// </summary>
    protected override void onBack()
    {
        Hide();

        if (bHideOnly)
        {
            bHideOnly = false;
            return;
        }

        if (GlobalVariables.lastMenu == MenuType.DashboardMenu)
        {
            Box_Dashboard.instance.Show();

        }
        else if (GlobalVariables.lastMenu != MenuType.ShopMenu)
        {
            if (MainMenuManager.instance != null)
            {
                MainMenuManager.instance.CreateBox(GlobalVariables.lastMenu);
            }
        }
        else
        {
            if (MainMenuManager.instance != null)
            {
                MainMenuManager.instance.CreateBox(MenuType.MainMenu);
            }
        }
    }

    /// <summary>
    /// Handles both sticker and sellable replies; shopItemType decides the parsing, and LoadItems
    /// passes on only the reply to its latest load.
    /// </summary>
    protected virtual int callbackItems(WWW www)
    {
        // Hiding the indicator first brings it down on success, on an error status and on a
        // network error alike.
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {
            int status = -1;
            // Any status other than 200 shows the raw reply text in an error box.
            JArray arr = PR_Resource.LoadJDataArray(www.text, out status);
            if (status == 200)
            {
                foreach (JObject obj in arr)
                {
                    ShopItem shopItem = null;

                    // The load guard lets through only the latest load's reply, so shopItemType
                    // here is the type that reply was requested for.
                    if(shopItemType == ShopItemType.Stickers)
                    {
                        PR_StickerGroup item = new PR_StickerGroup(obj);

                        shopItem = SpawnManager.instance.SpawnShopItem(Vector3.zero);

                        shopItem.Initialise(item, item.toIAPItem());
                        shopItem.transform.SetParent(parentItems, false);
                        shopItem.transform.localPosition = Vector3.zero;
                        shopItem.transform.localScale = new Vector3(1, 1, 1);

                        itemsList.Add(shopItem);
                    }
                    else
                    {
                        PR_SellableItem item = new PR_SellableItem(obj);
                        if(item.type == "badge")
                        {
                            // Badges the player already owns, matched by my_id, are skipped; other
                            // types are listed whether owned or not.
                            if (GlobalVariables.Player.sellable_item_ids.Contains(item.my_id))
                            {
                                continue;
                            }
                            else
                            {
                                shopItem = SpawnManager.instance.SpawnShopItem(Vector3.zero);
                            }
                        }
                        else if(item.type == "car")
                        {
                            // Cars use the large item prefab and all other types the regular one.
                            shopItem = SpawnManager.instance.SpawnShopItemLarge(Vector3.zero);
                        }
                        else
                        {
                            shopItem = SpawnManager.instance.SpawnShopItem(Vector3.zero);
                        }

                        if (shopItem != null)
                        {
                            shopItem.Initialise(item, item.toIAPItem());
                            shopItem.transform.SetParent(parentItems, false);
                            shopItem.transform.localPosition = Vector3.zero;
                            shopItem.transform.localScale = new Vector3(1, 1, 1);

                            itemsList.Add(shopItem);
                        }
                    }                    
                }
            }
            else
            {
                UI_MessageBox.instance.Show(this.gameObject, "Error", www.text);
            }
        }
        else
        {
            // The error is logged only outside release builds, but the message box shows it in
            // every build.
            if (!PR_Config.bReleaseVersion)
            {
                Debug.Log(www.error);
            }

            BusyIndicatorBox.instance.Hide();

            UI_MessageBox.instance.Show(this.gameObject, "Error", www.error);
        }

        // The result is always 0; it only fills the Func<WWW, int> callback type.
        return 0;
    }
}
