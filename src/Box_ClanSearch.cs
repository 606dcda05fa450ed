/*
 * Searches for clans. Opening the box lists clans at once. The search button either lists all
 * clans again or runs a name search, depending on whether the field is empty. Both paths share
 * callbackRequests, which hides the busy indicator, refills the inherited rows and reloads the
 * scroller, or shows an error message.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using AldaRex;

public class Box_ClanSearch : HUDBox
{
    private static Box_ClanSearch s_Instance = null;
    /// <summary>
    /// Returns the cached scene instance, finding it on first use. It is null, after a log line, if
    /// no such box exists.
    /// </summary>
    public static Box_ClanSearch instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_ClanSearch)) as Box_ClanSearch;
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

    public InputField inputFieldSearch;
    public UI_Button btnSearch;

    protected override void Started()
    {
        // The handler is named by string, so it must match the onSearch method below.
        btnSearch.AddEventListener(gameObject, "onSearch", "onSelectionChanged");
    }
    public override void Show()
    {
        base.Show();

        BusyIndicatorBox.instance.ShowWithoutBackground();

        // Each time the box opens, it requests the clan list from scratch with the same paging
        // arguments as a search.
        PR_Clan.GetAllClans(0, 10, callbackRequests);
    }

	protected override void onBack()
	{
		base.onBack();
		Box_MoreProfile.instance.Show();
	}

	void onSearch()
    {
        BusyIndicatorBox.instance.ShowWithoutBackground();

        // An empty search field falls back to the full list rather than sending an empty search
        // term.
        if (string.IsNullOrEmpty(inputFieldSearch.text))
        {

            PR_Clan.GetAllClans(0, 10, callbackRequests);
        }
        else
        {

            PR_Clan.FindClans(inputFieldSearch.text, 0, 10, callbackRequests);
        }
    }

    /// <summary>
    /// Always returns 0. The rows are cleared only on an OK reply, so on any error the previous
    /// results stay visible under the message box.
    /// </summary>
    int callbackRequests(WWW www)
    {

        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(www.error))
        {

            int code = -1;

            JArray JData = PR_Resource.LoadJDataArray(www.text, out code);

            if (code == PR_Resource.HTTP_OK)
            {

                rows.Clear();

                foreach (var item in JData)
                {

                    PR_Clan newClan = new PR_Clan(item as JObject);
                    rows.Add(newClan);
                }

                // Even when the reply is empty, the cleared list is still reloaded below, so the
                // scroller shows nothing behind the warning.
                if(JData.Count <= 0)
                {
                    UI_MessageBox.instance.Show(gameObject, "Warning!", "No clans exist yet!", MessageBoxType.OK,-1, false);

                }

                scroller.ReloadData();
            }
            else
            {

                UI_MessageBox.instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
            }
        }
        else
        {

            UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, -1, true);
        }

        return 0;
    }
}
