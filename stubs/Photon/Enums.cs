// Replacement of Photon's client library (PUN): the enums and codes of its API (targets, states, causes, lobby
// and matchmaking kinds, log level, operation error codes).

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public enum ClientState
{
	Uninitialized, PeerCreated, Queued, Authenticated, JoinedLobby, DisconnectingFromMasterserver, ConnectingToGameserver,
	ConnectedToGameserver, Joining, Joined, Leaving, DisconnectingFromGameserver, ConnectingToMasterserver, QueuedComingFromGameserver,
	Disconnecting, Disconnected, ConnectedToMaster, ConnectingToNameServer, ConnectedToNameServer, DisconnectingFromNameServer, Authenticating
}

// The older name of ClientState's values.
public enum PeerState
{
	Uninitialized, PeerCreated, Queued, Authenticated, JoinedLobby, DisconnectingFromMasterserver, ConnectingToGameserver,
	ConnectedToGameserver, Joining, Joined, Leaving, DisconnectingFromGameserver, ConnectingToMasterserver, QueuedComingFromGameserver,
	Disconnecting, Disconnected, ConnectedToMaster, ConnectingToNameServer, ConnectedToNameServer, DisconnectingFromNameServer, Authenticating
}

public enum DisconnectCause
{
	DisconnectByServerUserLimit, ExceptionOnConnect, DisconnectByServerTimeout, DisconnectByServerLogic, Exception, InvalidAuthentication,
	MaxCcuReached, InvalidRegion, SecurityExceptionOnConnect, DisconnectByClientTimeout, InternalReceiveException, AuthenticationTicketExpired
}

public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

public enum LobbyType : byte { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }

public enum MatchmakingMode : byte { FillRoom = 0, SerialMatching = 1, RandomMatching = 2 }

public enum CustomAuthenticationType : byte { Custom = 0, Steam = 1, Facebook = 2, Oculus = 3, PlayStation = 4, Xbox = 5, None = byte.MaxValue }

// Error codes of failed operations, as the callbacks' codeAndMsg[0] gives them.
public static class ErrorCode
{
	public const short Ok = 0;
	public const short OperationNotAllowedInCurrentState = -3;
	public const short InvalidOperation = -2;
	public const short InternalServerError = -1;
	public const short GameIdAlreadyExists = 32766;
	public const short GameFull = 32765;
	public const short GameClosed = 32764;
	public const short NoRandomMatchFound = 32760;
	public const short GameDoesNotExist = 32758;
}
