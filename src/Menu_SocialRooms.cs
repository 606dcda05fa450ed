/*
 * Shows a button for each online Photon friend whose player record the server returns. SetupMenu
 * records online friends in dataFriend, keyed by their Photon name, and requests the matching
 * player records. callbackFriends rebuilds the list, pairing each returned player with the
 * FriendInfo whose name equals the player's user_id. The dictionary must therefore be filled
 * before the response arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using AldaRex;

public class Menu_SocialRooms : Menu
{
    #region variables
    

    public RectTransform parent;

   

    public UI_Button btnRefresh;
    

    private ArrayList roomsList = new ArrayList();
    /// <summary>
    /// Maps a friend's Photon name to its FriendInfo; cleared and refilled on each SetupMenu.
    /// </summary>
    private Hashtable dataFriend = new Hashtable();
    #endregion

    #region Start/Stop functions
    protected override void Started()
    {
        base.Started();


        btnRefresh.AddEventListener(gameObject, "onRefresh", "onSelectionChanged");
    }

    public override void SetupMenu()
    {
        base.SetupMenu();

        List<string> ids = new List<string>();

        // Get a list of users that are online
        dataFriend.Clear();
        // With no Friends list no request is made and the busy indicator is never shown.
        if (PhotonNetwork.Friends != null)
        {
            foreach (var friend in PhotonNetwork.Friends)
            {
                if (friend.IsOnline)
                {
                    ids.Add(friend.Name);
                    dataFriend[friend.Name] = friend;
                }
            }

            
            BusyIndicatorBox.instance.ShowWithoutBackground();
            // The busy indicator shown here is hidden at the start of callbackFriends, whatever
            // the response.
            PR_Player.GetPlayersFromUserIDs(ids, 15, string.Empty, 1, callbackFriends);
        }
    }
    protected override void onBack()
    {
        DestroyMenu();
        MainMenuManager.instance.CreateBox(MenuType.MainMenu);
    }

    #endregion

    #region Button Events
    private void onRefresh()
    {

    }

    #endregion

    #region Request callback functions
    /// <summary>
    /// Function : Delegate callback for receiving a list of friends
    /// </summary>
    private int callbackFriends(WWW www)
    {
        // Hidden before any check so it closes even on a network error or bad response code; in
        // those cases the existing list is left as it was.
        BusyIndicatorBox.instance.Hide();
        // Create the list of Friends
        if (string.IsNullOrEmpty(www.error))
        {
            int code = -1;
            // JObject.Parse throws on a body that is not a JSON object, which ends the callback
            // before any button is touched.
            var rawObject = Newtonsoft.Json.Linq.JObject.Parse(www.text);
            if (rawObject != null && rawObject["code"] != null)
            {
                code = PR_Utility.ParseInt(rawObject, "code");
                if (code == PR_Resource.HTTP_OK)
                {
                    Newtonsoft.Json.Linq.JArray players = PR_Utility.ParseArray(rawObject, "players", 0);

                    // Reset the list
                    foreach (FriendRoomSelectionButton box in roomsList)
                    {
                        box.DeSpawn();
                    }
                    roomsList.Clear();

                    // Parse the json
                    foreach (Newtonsoft.Json.Linq.JObject extractedPlayer in players)
                    {
                        PR_Player player = new PR_Player(extractedPlayer);

                        // Returned players with no matching online friend in dataFriend get no
                        // button.
                        FriendInfo friend = GetFriendInfoFromPlayerID(player.user_id);

                        if (friend != null)
                        {
                            FriendRoomSelectionButton box = SpawnManager.instance.SpawnFriendRoomSelectionButton();
                            box.Initialise(friend, player);
                            // Passing false keeps local values instead of the world transform
                            // during parenting.
                            box.transform.SetParent(parent, false);
                            box.transform.localScale = new Vector3(1, 1, 1);
                            box.transform.localPosition = new Vector3(0, 0, 0);
                            roomsList.Add(box);
                        }
                    }

                }


            }
        }

        return 0;
    }

    private FriendInfo GetFriendInfoFromPlayerID(string playerUserID)
    {
        // Hashtable.Contains tests keys, so this returns null for any ID that was not online at
        // setup.
        if(dataFriend.Contains(playerUserID))
        {
            return (FriendInfo)dataFriend[playerUserID];
        }

        return null;
    }
    #endregion
}
