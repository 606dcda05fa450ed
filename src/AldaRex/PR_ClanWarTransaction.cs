/*
 * Holds one clan war score entry: the player, their name, the game type and the score. The
 * Hashtable constructor hands its data to SetData, which this class does not override.
 */
using UnityEngine;

namespace AldaRex
{
    public class PR_ClanWarTransaction : PR_Resource
    {
        public double score;
        public string player_id = string.Empty;
        public string player_name = string.Empty;
        public string game_type = string.Empty;

        public PR_ClanWarTransaction()
        {
        }

        public PR_ClanWarTransaction(System.Collections.Hashtable data)
        {
            SetData(data);
        }
    }
}
