/*
 * Lets the player pick a clan logo from the default set or from a pack they can buy, and runs the
 * purchase of that pack. Each tab handler despawns every button in items, spawns one
 * ClanLogoButton per sprite under parentItems and records logo_type. A purchase first deducts
 * credits or gems, then registers the pack item on the server, then hides the buy panel. A clan
 * logo change event received while the box is enabled sends the player back to the clan creation
 * box.
 */
using UnityEngine;
using System.Collections;
using DalroMex.UI;

using AldaRex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Box_ChooseClanLogo : HUDBox
{
    private static Box_ChooseClanLogo s_Instance = null;

    public UI_ToggleButton toggleDefault;
    public UI_ToggleButton togglePack01;
    public UI_Button btnBuyPack;
    public Sprite[] defaultLogos;
    public Sprite[] logoPack01;
    public RectTransform parentItems;
    public GameObject objBuyPack;

    public FontSelector txtFees;
    public int packPrice;
    public bool bIsCredits = false;

    /// <summary>
    /// Records which tab is currently listed, either "default" or "pack01".
    /// </summary>
    private string logo_type;

    public static Box_ChooseClanLogo instance
    {
        get
        {
            if(s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_ChooseClanLogo)) as Box_ChooseClanLogo;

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
    /// Holds the ClanLogoButton instances now on screen; every tab switch despawns and clears them
    /// before spawning the new set, so buttons never pile up across switches.
    /// </summary>
    ArrayList items = new ArrayList();

    protected override void Started() 
	{
        base.Started();

        toggleDefault.AddEventListener(this.gameObject, "onDefault", string.Empty);
        togglePack01.AddEventListener(this.gameObject, "onPack01", string.Empty);

        btnBuyPack.AddEventListener(this.gameObject, "onBuyPack", "onSelectionChanged");

        // Opens on the default set, so items is filled before any tab is pressed.
        onDefault();
	}

    public override void Show()
    {
        base.Show();

        // Only the bare packPrice number is shown; whether it means credits or gems depends on
        // bIsCredits.
        txtFees.SetText(packPrice.ToString(), false, ELanguage.None);
    }

    protected override void onBack()
    {
        base.onBack();

        Box_CreateClan.instance.Show();
    }

    protected override void OnScriptEnable()
    {
        base.OnScriptEnable();

        // Subscribing on enable and unsubscribing on disable keeps a disabled box from reacting to
        // logo changes.
        PR_Events.onClanLogoChanged += onClanLogoChanged;
    }

    protected override void OnScriptDisable()
    {
        base.OnScriptDisable();

        PR_Events.onClanLogoChanged -= onClanLogoChanged;
    }

    protected void onClanLogoChanged(Sprite newLogo)
    {
        // Picking a new logo returns the player to Box_CreateClan through onBack.
        onBack();
    }

    void onDefault()
    {
        logo_type = "default";

        objBuyPack.SetActive(false);

        foreach (ClanLogoButton item in items)
        {
            item.DeSpawn();
        }

        items.Clear();

        foreach(Sprite logo in defaultLogos)
        {
            ClanLogoButton item = SpawnManager.instance.SpawnClanLogoButton();
            item.Initialise(logo);

            // SetParent with worldPositionStays false keeps the local values, and the next two
            // lines reset position and scale, so a reused button lays out inside parentItems
            // whatever its earlier transform was.
            item.transform.SetParent(parentItems, false);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;

            items.Add(item);
        }
    }

    void onPack01()
    {
        // The buy panel is shown only while pack_01 is not owned; the pack's logos are spawned
        // either way.
        if (!PR_Player.Player.isClanIconPackBought("pack_01"))
        {
            objBuyPack.SetActive(true);
        }
        else
        {
            objBuyPack.SetActive(false);
        }

        logo_type = "pack01";

        foreach (ClanLogoButton item in items)
        {
            item.DeSpawn();
        }

        items.Clear();

        foreach (Sprite logo in logoPack01)
        {
            ClanLogoButton item = SpawnManager.instance.SpawnClanLogoButton();
            item.Initialise(logo);

            item.transform.SetParent(parentItems, false);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;

            items.Add(item);
        }
    }

    void onBuyPack()
    {
        // The price is passed negated, so the same add call deducts. For example, packPrice 50
        // with bIsCredits false sends -50 gems. Both branches finish in callBackUpdateCredits.
        if(bIsCredits)
            PR_PlayerBase.AddCredits(-packPrice, "icon_pack", "pack_01", callBackUpdateCredits);
        else
            PR_PlayerBase.AddGems(-packPrice, "icon_pack", "pack_01", callBackUpdateCredits);
    }

    protected int callBackUpdateCredits(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            BusyIndicatorBox.instance.Hide();

            int statusCode = -1;
            Hashtable dic = PR_Resource.LoadData(www.text, out statusCode);

            if (statusCode == PR_Resource.HTTP_OK)
            {
                // Ownership is recorded only after the deduction came back HTTP_OK;
                // callBackBuyPack then hides the buy panel and congratulates the player.
                PR_Player.AddItem("pack_01", "icon_pack", "pack_01", callBackBuyPack);

            }
            else
            {
                // A non-OK status shows the raw server body as the warning text, and the pack is
                // not added.
                UI_MessageBox.instance.Show(null, "Warning!", www.text, MessageBoxType.OK, -1, false);
            }

        }
        else
        {
            UI_MessageBox.instance.Show(null, "Error", www.error, MessageBoxType.OK, -1, false);
        }

        return 0;
    }

    protected int callBackBuyPack(WWW www)
    {
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {
            BusyIndicatorBox.instance.Hide();

            int statusCode = -1;
            Hashtable dic = PR_Resource.LoadData(www.text, out statusCode);

            if (statusCode == PR_Resource.HTTP_OK)
            {
                objBuyPack.SetActive(false);
                UI_MessageBox.instance.Show(this.gameObject, "ID_Congratulations", "ID_ChatPackBought", MessageBoxType.OK, 0);
            }
            else
            {
                UI_MessageBox.instance.Show(null, "Error", www.text, MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            UI_MessageBox.instance.Show(null, "Error", www.error, MessageBoxType.OK, -1, false);
        }

        return 0;
    }
}
