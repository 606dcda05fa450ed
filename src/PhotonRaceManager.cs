/*
 * Tracks a networked Photon race: frame time, car spawning, player finish reports and restart
 * votes. Finishes and votes go out as RPCs to every client. Only the master client turns finish
 * reports into per-player custom properties (rank, completion flag, time) and decides on restarts.
 * ResetRace must run before other race events so the completion flags and counters start clean.
 */
using UnityEngine;
using System.Collections;
using Photon;


public class PhotonRaceManager : Photon.PunBehaviour
{  
    public UnityEngine.UI.Text lapGUI;
    public UnityEngine.UI.Text positionGUI;
    public UnityEngine.UI.Text speedGUI;
    public UnityEngine.UI.Text messagesGUI;

    public UnityEngine.Sprite noCar;
    public UnityEngine.Sprite[] carSprites;

    public UnityEngine.UI.Image[] playerIcons;
    public UnityEngine.UI.Text[] playerNames;

    public GameObject offlineCar;

    GameObject car;

    public float raceTime = 0.0f;
    public double startTimestamp = 0.0f;

    public Transform[] spawnPoints;

    private static PhotonRaceManager s_Instance = null;

    /// <summary>
    /// Finds the scene instance lazily on first access and caches it in s_Instance.
    /// </summary>
    public static PhotonRaceManager instance 
    {
        get 
        {
            if(s_Instance==null)
            {
                s_Instance = FindObjectOfType(typeof(PhotonRaceManager)) as PhotonRaceManager;
                if (s_Instance==null)
                {
                    // No instance is found, so null is returned and the scene is searched again on
                    // the next access.
                    Debug.Log("Could not locate an PhotonRaceManager object. \n You have to have exactly one PhotonRaceManager in the scene.");
                }
            }
            
            return s_Instance;
        }
    }

    int curRankIndex = 0;
    int curVoteCount = 0;
    bool bRaceCompleted = false;

	void OnApplicationQuit() 
    {
		// Clearing the cached reference means a later access searches the scene again instead of
		// returning the object from the ending session.
		s_Instance = null;
	}

    void Start() 
    {
		Debug.Log("Created car");
	}

    void Update() 
    {
        // Adds each frame's delta, so raceTime counts seconds since this component began updating.
        raceTime += Time.deltaTime;
	}

    // Create the car at a spawn position
    void CreateCar() 
    {
        // Offline play always spawns at the first spawn point; online play takes the spawn index
        // from the local player's properties.
        if (PhotonNetwork.connected)  
        {
            CreateNetworkCar();
        } 
        else  
        {
            Transform spawnPoint = spawnPoints[0];
            car = Instantiate(offlineCar, spawnPoint.position, spawnPoint.rotation) as GameObject;
        }
    }

    void CreateNetworkCar() 
    {
        // Both casts require the "spawn" and "car" properties to be stored as ints on the local
        // player.
        int spawn_index = (int)PhotonNetwork.player.customProperties["spawn"];
        int car_type = (int)PhotonNetwork.player.customProperties["car"];
              
        Transform spawnPoint = spawnPoints[spawn_index];
    }

    #region Race events

    // Called before any other race events, sets the info values up properly
    public void ResetRace() 
    {
        curRankIndex = 0;
        curVoteCount = 0;
        bRaceCompleted = false;
		ExitGames.Client.Photon.Hashtable ht = PhotonNetwork.player.customProperties;
		
        // A rank of -1 marks "not yet ranked", and a false completion flag lets the master accept
        // this player's next finish report.
        ht["rank_index"] = -1;
        ht["race_completed"] = false;
        PhotonNetwork.player.SetCustomProperties(ht);
    }

    public void StartRace() 
    {
        
    }

    public void RaceCompleted(int time_taken) 
    {   
        bRaceCompleted = true;

        // The RPC goes to all clients, including this one, and each receiver checks that the
        // sender is the finishing player.
        photonView.RPC("RaceCompleted", PhotonTargets.All, PhotonNetwork.player, time_taken);
    }

    public void VoteRaceRestart() 
    {
        photonView.RPC("VoteSubmitted", PhotonTargets.All, PhotonNetwork.player);
    }

    #endregion

    #region PunRPC

    [PunRPC]
    public void StartCountdown(double startTimestamp) 
    {
     
      
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer disconnetedPlayer) 
    {
    }

    [PunRPC]
    public void RaceCompleted(PhotonPlayer player, int time_taken, PhotonMessageInfo info) 
    {
        // A player may only report their own completion
        if (player == null || info.sender != player) 
        {
            Debug.Log("Ignoring race completed PUN RPC not sent by the completing player");
            return;
        }

        // Once the sender check passes, the RPC overload hands off to the plain overload, which
        // does the actual work.
        RaceCompleted(player, time_taken);
    }

    public void RaceCompleted(PhotonPlayer player, int time_taken) 
    {
        // No need to display if it's for ourself
        if (player != PhotonNetwork.player) 
        {
            
            Debug.Log(player.name + " has completed the track");

            // This client has also completed the race, so trigger the update of the race info overlay
            if (bRaceCompleted) 
            {
                Messenger<bool>.Invoke("RaceInfoUpdated", true);
            }

        }
        
        // Only the master assigns ranks, counting finishers locally: the first report gets rank 0
        // and the second gets rank 1.
        if (PhotonNetwork.isMasterClient) 
        {
            Debug.Log("Received race completed PUN RPC");

            ExitGames.Client.Photon.Hashtable ht = player.customProperties;
            bool bCompleted = PhotonUtility.ParseBool(ht, "race_completed");

            // A second report from an already completed player changes nothing, so the rank and
            // time stay unchanged.
            if (!bCompleted) 
            {
                ht["rank_index"] = curRankIndex;
                ht["race_completed"] = true;
                ht["time_taken"] = time_taken;

                player.SetCustomProperties(ht);
                curRankIndex++;
            } 
            else 
            {
                Debug.Log("Why are we receiving PRC call twice from " + player.name);
            }
        }
    }

    [PunRPC]
    public void VoteSubmitted(PhotonPlayer player) 
    {
        if (PhotonNetwork.isMasterClient) 
        {
            curVoteCount++;

            // With a threshold of one, the first vote the master receives broadcasts a restart.
            if (curVoteCount>=1) 
            {
                photonView.RPC("RaceRestarted", PhotonTargets.All);
            }
        }
    }

    [PunRPC]
    public void RaceRestarted() 
    {
    }

    #endregion


}
