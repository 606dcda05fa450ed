/*
 * Lists claimable gifts under two tabs. The Local tab holds gifts whose type contains "ph_bill",
 * and the International tab holds all other gifts. The gift data is fetched once from
 * ConfigurationsManager and cached in dataList. Each call to Show, or each tab toggle, despawns
 * the current GiftItem objects and spawns a fresh set filtered by bLocal.
 */
using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using AldaRex;
using UnityEngine;
using UnityEngine.UI;
public class Box_ClaimGifts : HUDBox
{
    private static Box_ClaimGifts s_Instance = null;

    public static Box_ClaimGifts instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_ClaimGifts)) as Box_ClaimGifts;
                if (s_Instance == null)
                {
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    public Transform parentItem;
    public UI_ToggleButton toggleLocal;
    public UI_ToggleButton toggleInternational;
    /// <summary>
    /// Holds the GiftItem objects now spawned under parentItem, so they can be despawned before the
    /// next rebuild.
    /// </summary>
    private ArrayList itemList = new ArrayList();
    private JArray dataList = new JArray();
    /// <summary>
    /// Selects the tab. It starts true, and Show does not reset it, so reopening the box keeps
    /// whichever tab was last chosen.
    /// </summary>
    private bool bLocal = true;
    protected override void Started()
    {
        base.Started();
        // The handlers are named by string, so these names must match the onLocal and
        // onInternational methods below.
        toggleLocal.AddEventListener(gameObject, "onLocal", string.Empty);
        toggleInternational.AddEventListener(gameObject, "onInternational", string.Empty);
    }

    void onLocal()
    {
        bLocal = true;
        InitialiseData();
    }

    void onInternational()
    {
        bLocal = false;
        InitialiseData();
    }

    /// <summary>
    /// Rebuilds the visible list for the current tab. It fills the cache if needed, despawns the
    /// old items, then spawns one item for each gift that passes the tab filter.
    /// </summary>
    void InitialiseData()
    {
        // The configuration is read only while the cache is empty. If GetGifts returns an empty
        // array, it is read again on every rebuild.
        if (dataList.Count <= 0)
        {
            dataList = ConfigurationsManager.instance.GetGifts();
        }

        // Old items must be despawned before clearing itemList, or they would stay on screen with
        // no remaining reference.
        foreach(GiftItem gift in itemList)
        {
            gift.DeSpawn();
        }
        itemList.Clear();

        foreach (JObject data in dataList)
        {
            PR_Gift gift = new PR_Gift(data);
            // Every gift lands in exactly one tab. For example, a type of "ph_bill_1000" appears
            // only under Local, and any type without "ph_bill" appears only under International.
            if (bLocal)
            {
                if(gift.type.Contains("ph_bill"))
                {
                    GiftItem giftItem = SpawnManager.instance.SpawnGiftItem();
                    giftItem.Initialise(gift);
                    // Passing false keeps the local layout values, and the position and scale are
                    // then reset explicitly so each item sits at its parent's origin at unit
                    // scale.
                    giftItem.transform.SetParent(parentItem, false);
                    giftItem.transform.localPosition = new Vector3(0, 0, 0);
                    giftItem.transform.localScale = new Vector3(1, 1, 1);
                    itemList.Add(giftItem);
                }
            }
            else
            {
                if(!gift.type.Contains("ph_bill"))
                {
                    GiftItem giftItem = SpawnManager.instance.SpawnGiftItem();
                    giftItem.Initialise(gift);
                    giftItem.transform.SetParent(parentItem, false);
                    giftItem.transform.localPosition = new Vector3(0, 0, 0);
                    giftItem.transform.localScale = new Vector3(1, 1, 1);
                    itemList.Add(giftItem);
                }
            }
        }
    }

    public override void Show()
    {
        base.Show();
        InitialiseData();
    }
}
