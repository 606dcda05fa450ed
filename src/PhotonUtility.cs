using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reads and writes the room and player custom properties of the current Photon room. Values come back
/// converted to the type asked for (a number sent as long is read as int, an array as int[]); a key
/// that is not set gives the type's default, and an empty string for strings.
/// </summary>
public static class PhotonUtility
{
    #region Room properties

    public static T GetRoomProperties<T>(string key)
    {
        if (PhotonNetwork.room == null)
        {
            return ConvertValue<T>(null);
        }
        return ConvertValue<T>(GetValue(PhotonNetwork.room.CustomProperties, key));
    }

    public static void SetRoomProperties(string key, object value)
    {
        if (PhotonNetwork.room == null)
        {
            return;
        }
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
        properties[key] = value;
        PhotonNetwork.room.SetCustomProperties(properties);
    }

    public static void SetRoomPropertiesArray(string[] keys, object[] values)
    {
        if (PhotonNetwork.room == null)
        {
            return;
        }
        PhotonNetwork.room.SetCustomProperties(ToHashtable(keys, values));
    }

    /// <summary>Appends a value to a room property that holds a list joined by separator.</summary>
    public static void AddToRoomProperties(string key, string value, string separator)
    {
        SetRoomProperties(key, Append(GetRoomProperties<string>(key), value, separator));
    }

    #endregion

    #region Players

    /// <summary>The game server's player and user of a Photon player (their PlayerID and UserID properties) with its name.</summary>
    public static AldaRex.PR_Player toPRPlayer(this PhotonPlayer player)
    {
        AldaRex.PR_Player prPlayer = new AldaRex.PR_Player();
        prPlayer.my_id = GetPlayerProperties<string>(player, PhotonEnums.Player.PlayerID);
        prPlayer.user_id = GetPlayerProperties<string>(player, PhotonEnums.Player.UserID);
        prPlayer.name = player.NickName;
        return prPlayer;
    }

    /// <summary>The game server's user of a Photon player (its UserID property), its player and name.</summary>
    public static AldaRex.PR_User toPRUser(this PhotonPlayer player)
    {
        AldaRex.PR_User user = new AldaRex.PR_User();
        user.my_id = user.userid = GetPlayerProperties<string>(player, PhotonEnums.Player.UserID);
        user.player_id = GetPlayerProperties<string>(player, PhotonEnums.Player.PlayerID);
        user.name = user.userInGameName = player.NickName;
        return user;
    }

    #endregion

    #region Player properties

    public static T GetPlayerProperties<T>(PhotonPlayer player, string key)
    {
        if (player == null)
        {
            return ConvertValue<T>(null);
        }
        return ConvertValue<T>(GetValue(player.CustomProperties, key));
    }

    public static void SetPlayerProperties(PhotonPlayer player, string key, object value)
    {
        if (player == null)
        {
            return;
        }
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
        properties[key] = value;
        player.SetCustomProperties(properties);
    }

    public static void SetPlayerPropertiesArray(PhotonPlayer player, string[] keys, object[] values)
    {
        if (player == null)
        {
            return;
        }
        player.SetCustomProperties(ToHashtable(keys, values));
    }

    /// <summary>Appends a value to a player property that holds a list joined by separator.</summary>
    public static void AddToPlayerProperties(PhotonPlayer player, string key, string value, string separator)
    {
        SetPlayerProperties(player, key, Append(GetPlayerProperties<string>(player, key), value, separator));
    }

    #endregion

    #region Players

    public static PhotonPlayer GetPhotonPlayerFromID(string userID)
    {
        if (string.IsNullOrEmpty(userID))
        {
            return null;
        }
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (player.UserId == userID)
            {
                return player;
            }
        }
        return null;
    }

    public static PhotonPlayer GetPhotonPlayerFromSlotIndex(int slotIndex)
    {
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (HasSlot(player) && GetPlayerProperties<int>(player, PhotonEnums.Player.SlotIndex) == slotIndex)
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>The seated players (those with a slot index), by slot.</summary>
    public static List<PhotonPlayer> GetSortedPlayersBySlotIndex()
    {
        return PhotonNetwork.playerList
            .Where(p => HasSlot(p))
            .OrderBy(p => GetPlayerProperties<int>(p, PhotonEnums.Player.SlotIndex))
            .ToList();
    }

    public static PhotonPlayer GetFirstActivePlayer()
    {
        foreach (PhotonPlayer player in GetSortedPlayersBySlotIndex())
        {
            if (GetPlayerProperties<bool>(player, PhotonEnums.Player.Active))
            {
                return player;
            }
        }
        return null;
    }

    public static bool HasSlot(PhotonPlayer player)
    {
        object value = GetValue(player.CustomProperties, PhotonEnums.Player.SlotIndex);
        return value != null && ConvertValue<int>(value) >= 0;
    }

    /// <summary>The master remembers who left during a round, so that the round can settle for them.</summary>
    public static void AddDisconnectedPlayer(PhotonPlayer player)
    {
        if (PhotonNetworkManager.instance != null && player != null && !PhotonNetworkManager.instance.disconnectedPlayers.Contains(player))
        {
            PhotonNetworkManager.instance.disconnectedPlayers.Add(player);
        }
    }

    /// <summary>
    /// A player who leaves in the middle of a round loses what is on the table: the bet of the round
    /// is logged as an offline game event.
    /// </summary>
    public static void AddOfflineGameEvent(PhotonPlayer player)
    {
        int betMoney = GetPlayerProperties<int>(player, PhotonEnums.Player.CurBetMoney);
        string roomName = PhotonNetwork.room != null ? PhotonNetwork.room.Name : string.Empty;
        Debug.Log(string.Format("Offline game event: {0} left room {1} with bet {2}", player.NickName, roomName, betMoney));
    }

    #endregion

    #region Parsing

    public static int ParseInt(IDictionary table, string key)
    {
        return ConvertValue<int>(GetValue(table, key));
    }

    public static bool ParseBool(IDictionary table, string key)
    {
        return ConvertValue<bool>(GetValue(table, key));
    }

    /// <summary>The string under key, or null when the key is not there.</summary>
    public static string ParseString(IDictionary table, string key)
    {
        object value = GetValue(table, key);
        return value == null ? null : value.ToString();
    }

    #endregion

    private static object GetValue(IDictionary table, string key)
    {
        if (table == null || key == null || !table.Contains(key))
        {
            return null;
        }
        return table[key];
    }

    private static ExitGames.Client.Photon.Hashtable ToHashtable(string[] keys, object[] values)
    {
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
        for (int i = 0; i < keys.Length && i < values.Length; i++)
        {
            properties[keys[i]] = values[i];
        }
        return properties;
    }

    private static string Append(string current, string value, string separator)
    {
        if (string.IsNullOrEmpty(current))
        {
            return value;
        }
        if (current.EndsWith(separator))
        {
            return current + value;
        }
        return current + separator + value;
    }

    public static T ConvertValue<T>(object value)
    {
        object converted = ConvertValue(value, typeof(T));
        if (converted == null)
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)string.Empty;
            }
            return default(T);
        }
        return (T)converted;
    }

    private static object ConvertValue(object value, Type type)
    {
        if (value == null)
        {
            return null;
        }
        if (type.IsInstanceOfType(value))
        {
            return value;
        }
        try
        {
            if (type == typeof(string))
            {
                return value.ToString();
            }
            if (type.IsArray && value is IEnumerable && !(value is string))
            {
                Type elementType = type.GetElementType();
                List<object> items = new List<object>();
                foreach (object item in (IEnumerable)value)
                {
                    items.Add(ConvertValue(item, elementType));
                }
                Array array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i] ?? (elementType.IsValueType ? Activator.CreateInstance(elementType) : null), i);
                }
                return array;
            }
            if (type.IsEnum)
            {
                return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value);
            }
            if (value is string && string.IsNullOrEmpty((string)value))
            {
                return null;
            }
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return null;
        }
    }
}
