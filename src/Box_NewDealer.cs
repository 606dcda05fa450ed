/*
 * Announces the new dealer and hides itself four seconds later. The local player sees their own
 * message, and anyone else is named in the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Box_NewDealer : HUDBox
{
    public Text                                        txtNewDealer;

    private static Box_NewDealer                       s_Instance = null;

    public static Box_NewDealer instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_NewDealer)) as Box_NewDealer;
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

    public void Show(PhotonPlayer newDealer)
    {
        base.Show();

        // User ids are compared to tell whether the local player is the dealer. newDealer must not
        // be null.
        if (newDealer.UserId == PhotonNetwork.player.UserId)
        {
            txtNewDealer.text = "You're now a new dealer";
        }
        else
        {
            txtNewDealer.text = newDealer.name + " is the new dealer! GoodLuck!";
        }

        Debug.Log(txtNewDealer.text);

        // Invoke calls Hide by name after 4 seconds. A second Show within that time leaves the
        // earlier pending call in place, so the box can hide sooner than 4 seconds after the
        // second show.
        Invoke("Hide", 4);
    }
}
