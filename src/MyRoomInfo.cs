/// <summary>
/// Holds a room's name, player capacity and current player count, filled either from given values
/// or from a JSON object.
/// </summary>
public class MyRoomInfo
{
    public string name;
    public int max_players;
    public int player_count;

    public MyRoomInfo(string name, int max_players, int player_count)
    {
        this.name = name;
        this.max_players = max_players;
        this.player_count = player_count;
    }

    /// <summary>
    /// Each field is read from the same-named JSON key through PR_Utility helpers.
    /// </summary>
    public MyRoomInfo(Newtonsoft.Json.Linq.JObject data)
    {
        name = AldaRex.PR_Utility.ParseString(data, "name", false);
        max_players = AldaRex.PR_Utility.ParseInt(data, "max_players");
        player_count = AldaRex.PR_Utility.ParseInt(data, "player_count");
    }
}
