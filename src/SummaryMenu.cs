/*
 * Shows the end of a race: Create replaces the in-game HUD with this box, SetupMenu gathers the
 * finished players 0.2 seconds later, and the back key or a confirmed disconnect fades out and
 * loads the menu scene. The disconnect button first asks for confirmation in a box whose code 2
 * comes back through onMessageBoxOKClicked.
 */
using AldaRex;
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections;
using System.Linq;

public class SummaryMenu : Menu
{
    public UI_Button btnVote;
    public UI_Button btnDisconnect;
    public RectTransform parent;
    /// <summary>
    /// Created in Started; RefreshRaceInfos clears it and refills it with PhotonPlayer entries.
    /// </summary>
    private ArrayList infoList;
   
    private static SummaryMenu s_Instance = null;
    public static SummaryMenu instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(SummaryMenu)) as SummaryMenu;
                if (s_Instance == null) {
                    Debug.Log ("Could not locate an SummaryMenu object. \n You have to have exactly one SummaryMenu in the scene.");
                }
            }
            return s_Instance;
        }
    }
    
    void OnApplicationQuit() {
        s_Instance = null;
    }

    public static void Create()
    {
        Debug.Log("Creating the summary menu about the race details");
        // The HUD is destroyed before the summary box is created.
        InGameHUDMenu.instance.DestroyMenu();
        IngameMenuManager.instance.CreateBox(IngameMenuType.SummaryMenu);
    }

    protected override void Started()
    {
        base.Started();

        infoList = new ArrayList();

        
        btnVote.AddEventListener(gameObject, "onVote", "onSelectionChanged");
        btnDisconnect.AddEventListener(gameObject, "onDisconnect", "onSelectionChanged");
    }
    
    public override void DestroyMenu()
    {
        base.DestroyMenu();
        Debug.Log("Destroying summary menu");
    }

    #region Events
    protected override void	OnScriptEnable() 
    {
    }
    
    protected override void	OnScriptDisable() 
    {
    }

    protected override void onBack ()
    {
        FadeManager.instance.FadeOut();
        // The delay gives the fade time to run before the scene switch; Invoke calls LoadMenu by
        // its name, so renaming that method breaks this call.
        Invoke("LoadMenu", 0.5f);
    }
    #endregion

    public override void SetupMenu()
    {
        base.SetupMenu();
        Invoke("RefreshRaceInfos", 0.2f);
    }
  

    // the players who have finished the race (PhotonRaceManager's race_completed, rank_index and time_taken), first place first
    void RefreshRaceInfos()
    {
        infoList.Clear();
        // Players without race_completed are skipped and the rest are sorted by ascending
        // rank_index, so the log numbers each player by place.
        foreach (PhotonPlayer player in PhotonNetwork.playerList.Where(p => PhotonUtility.ParseBool(p.CustomProperties, "race_completed")).OrderBy(p => PhotonUtility.ParseInt(p.CustomProperties, "rank_index")))
        {
            infoList.Add(player);
            Debug.Log(string.Format("Race: {0}. {1} in {2}", infoList.Count, player.NickName, PhotonUtility.ParseInt(player.CustomProperties, "time_taken")));
        }
    }

    // Vote button was pressed
    void    onVote()
    {
    }

    // disconnect button was pressed
    void onDisconnect()
    {
        UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_DisconnectConfirm", MessageBoxType.OK_CANCEL, 2, true);
    }

    void onMessageBoxOKClicked(int returnedCode)
    {
        // 2 is the code set in onDisconnect; any other code leaves the player on this screen.
        if (returnedCode == 2)
        {
            FadeManager.instance.FadeOut();
            Invoke("LoadMenu", 0.6f);
        }
    }

    void LoadMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    void RestartGame()
    {
        SceneManager.LoadScene("Game");
    }
}
