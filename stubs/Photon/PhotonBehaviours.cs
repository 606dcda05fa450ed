// Replacement of Photon's client library (PUN): Photon.MonoBehaviour (a MonoBehaviour with photonView) and
// Photon.PunBehaviour (the same with PUN's callbacks as virtual methods). PhotonNetwork sends the callbacks by
// name to every live MonoBehaviour, so an override here or a plain method of that name in any script gets them.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		// Every Photon.MonoBehaviour made, in order: scene views are numbered from this order (PhotonView).
		internal static readonly List<MonoBehaviour> s_Created = new List<MonoBehaviour>();
		internal static long s_Sequence;
		internal long creationIndex;
		private PhotonView pvCache;

		public MonoBehaviour()
		{
			creationIndex = ++s_Sequence;
			if (!(this is PhotonView))
				s_Created.Add(this);
		}

		// The PhotonView of this GameObject; a scene object that has none gets one here, numbered by the
		// deterministic scene rule, so the same object matches on every client.
		public PhotonView photonView
		{
			get
			{
				if ((object)pvCache != null && pvCache != null)
					return pvCache;
				if (this is PhotonView)
				{
					pvCache = (PhotonView)this;
					return pvCache;
				}
				if (this == null || gameObject == null)
					return null;
				pvCache = PhotonView.Get(this);
				return pvCache;
			}
		}
	}

	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToPhoton() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnLeftLobby() { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnConnectionFail(DisconnectCause cause) { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
		public virtual void OnReceivedRoomListUpdate() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnConnectedToMaster() { }
		public virtual void OnPhotonMaxCccuReached() { }
		public virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged) { }
		public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
		public virtual void OnUpdatedFriendList() { }
		public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
		public virtual void OnCustomAuthenticationResponse(Dictionary<string, object> data) { }
		public virtual void OnOwnershipRequest(object[] viewAndPlayer) { }
		public virtual void OnLobbyStatisticsUpdate() { }
		public virtual void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer) { }
		public virtual void OnOwnershipTransfered(object[] viewAndPlayers) { }
	}
}
