/*
 * Gives access to one ProfileManager in the scene and works out a car number from a player's item
 * list. The static instance is found by a scene search on first use and cached. GetCarIndex checks
 * car item names from the highest number down and returns the first match.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ProfileManager : MonoBehaviour {

    public Sprite[] cars;
    public ProfileManager() { }
    private static ProfileManager s_Instance = null;
    public static ProfileManager instance
    {
        get
        {
            // When nothing is cached, the scene is searched. If none is found the result stays
            // null, so the next access searches again.
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(ProfileManager)) as ProfileManager;
                if (s_Instance == null)
                    Debug.Log("Could not locate an ProfileManager object. \n You have to have exactly one ProfileManager in the scene.");
            }
            return s_Instance;

        }
    }
    void OnApplicationQuit()
    {
        // Dropping the cached reference on quit means a later access searches the scene again.
        s_Instance = null;
    }
    public int GetCarIndex(AldaRex.PR_Player player)
    {
        int id = -1;

        string itemList = player.itemListString();
        // Matches are substrings of the whole item string. Higher numbers are checked first, so a
        // list holding both "car_ferrari" and "car_suzukiswift" returns 10.
        if (itemList.Contains("car_ferrari"))
        {
            id = 10;
        }
        else if (itemList.Contains("car_chevrolet"))
        {
            id = 9;
        }
        else if (itemList.Contains("car_nissangtr"))
        {
            id = 8;
        }
        else if (itemList.Contains("car_nissanfairlady"))
        {
            id = 7;
        }
        else if (itemList.Contains("car_mitsubishievo"))
        {
            id = 6;
        }
        else if (itemList.Contains("car_lexus"))
        {
            id = 5;
        }
        else if (itemList.Contains("car_mark2"))
        {
            id = 4;
        }
        else if (itemList.Contains("car_mazdarx8"))
        {
            id = 3;
        }
        else if (itemList.Contains("car_hondacivic"))
        {
            id = 2;
        }
        else if (itemList.Contains("car_hondafit"))
        {
            id = 1;
        }
        else if (itemList.Contains("car_suzukiswift"))
        {
            id = 0;
        }
        else
        {
            // A list with no car item also returns 0, the same as "car_suzukiswift". This means
            // the starting -1 is never returned.
            id = 0;
        }
     
        return id;
    }
}
