/*
 * Lists the gifts the player has already claimed. Show raises a busy indicator and requests the
 * first page of player gifts. callbackGifts then despawns the previous ClaimedGiftItem objects and
 * spawns one for each entry. Each entry's "gift" sub-object is parsed into a PR_Gift.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using AldaRex;
using UnityEngine;
public class Box_Gifts : HUDBox {
    private static Box_Gifts s_Instance = null;

    /// <summary>
    /// Returns the cached scene instance, finding it on first use. It is null, after a log line, if
    /// none exists.
    /// </summary>
    public static Box_Gifts instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_Gifts)) as Box_Gifts;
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
    public RectTransform spawnPoint;
    /// <summary>
    /// Holds the spawned ClaimedGiftItem objects so the next successful load can despawn them.
    /// </summary>
    private ArrayList itemList = new ArrayList();
    protected override void Started()
    {
        base.Started();
    }

    public override void Show()
    {
        base.Show();
        BusyIndicatorBox.instance.Show();
        PR_Gift.GetPlayerGifts(0, 20, callbackGifts);
    }

    /// <summary>
    /// Always returns 0. The old items are removed only after an OK reply, so on any error the
    /// previously shown gifts remain beneath the message box.
    /// </summary>
    int callbackGifts(WWW www)
    {

       
        BusyIndicatorBox.instance.Hide();
        if (string.IsNullOrEmpty(www.error))
        {

            int code = -1;

            JArray dataList = PR_Resource.LoadJDataArray(www.text, out code);

            if (code == PR_Resource.HTTP_OK)
            {
                foreach(ClaimedGiftItem claimedGift in itemList)
                {
                    claimedGift.DeSpawn();
                }
                itemList.Clear();

                foreach (var data in dataList)
                {
                    // Each array entry wraps the gift under a "gift" key, so the sub-object is
                    // extracted before building the PR_Gift.
                    PR_Gift gift = new PR_Gift(PR_Utility.ParseHashtable((JObject)data, "gift"));
                    ClaimedGiftItem playerClaimedGift = SpawnManager.instance.SpawnClaimedGiftItem();
                    playerClaimedGift.transform.SetParent(spawnPoint, false);
                    playerClaimedGift.transform.localScale = new Vector3(1, 1, 1);
                    playerClaimedGift.transform.localPosition = new Vector3(0, 0, 0);
                    // Initialise runs after the item is parented and reset to the origin at unit
                    // scale.
                    playerClaimedGift.Initialise(gift);
                    itemList.Add(playerClaimedGift);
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
