/*
 * Ready button. Pressing it hides the box and writes Photon properties for the local player,
 * marking them joined, active, not finished and in for the next round.
 */
using UnityEngine;

public class Box_Ready : HUDBox
{
    public UI_Button                                   btnReady;

    private static Box_Ready                          s_Instance = null;

    public static Box_Ready instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_Ready)) as Box_Ready;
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
    /// base.Started runs before the button is hooked, and the handler is bound by the name string
    /// onReady.
    /// </summary>
    protected override void Started()
    {
        base.Started();

        btnReady.AddEventListener(this.gameObject, "onReady", "onSelectionChanged");
    }

    void onReady()
    {
        Hide();

        // Keys and values pair by index, so both arrays must keep the same length and order. Here
        // the four keys get true, true, false and true.
        PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, new string[] { 
            PhotonEnums.Player.JoinedGame, 
            PhotonEnums.Player.Active, 
            PhotonEnums.Player.Finished, 
            PhotonEnums.Player.NextRoundIn}, new object[] {
            true,
            true, 
            false, 
            true});
    }
}
