// Replacement of Photon's client library (PUN): TypedLobby names the lobby a room is listed in. The stand-in
// server keeps one lobby, so the name and type are carried but not told apart.
public class TypedLobby
{
	public string Name;
	public LobbyType Type;

	public static readonly TypedLobby Default = new TypedLobby();

	public TypedLobby()
	{
		Name = string.Empty;
		Type = LobbyType.Default;
	}

	public TypedLobby(string name, LobbyType type)
	{
		Name = name;
		Type = type;
	}

	public bool IsDefault { get { return Type == LobbyType.Default && string.IsNullOrEmpty(Name); } }

	public override string ToString()
	{
		return string.Format("lobby '{0}'[{1}]", Name, Type);
	}
}
