/*
 * Blackjack variant of the ShanKoeMee Photon manager, with its own lazily found scene instance;
 * only the game type string set while assigning avatars changes.
 */
using AldaRex;
using UnityEngine;

public class PhotonBlackjackManager : PhotonShanKoeMeeManager
{
    private static PhotonBlackjackManager s_Instance = null;

    public static PhotonBlackjackManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(PhotonBlackjackManager)) as PhotonBlackjackManager;

                if (s_Instance == null)
                {
                    Debug.Log("Could not locate an PhotonBlackjackManager object. \n You have to have exactly one PhotonBlackjackManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    protected override void AssignAvater()
    {
        // The base runs first, so its game_type is overwritten.
        base.AssignAvater();
        game_type = "twenty_one";
    }
}
