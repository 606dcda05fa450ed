/*
 * Static hub that relays realtime networking callbacks to game code. The networking layer calls a
 * Fire method, and the subscribers under each of its event names run synchronously. Each name is
 * null-checked before it is raised, since an event with no subscribers is null.
 * Success_JoinedRandom_CreatedRoom is raised by two Fire methods, so its listeners hear both about
 * creating a room and about joining one.
 */
using System;
using UnityEngine;

namespace AldaRex {
	/// <summary>
	/// Static event hub of the realtime (Photon) layer. The callers listen under several spellings of
	/// the same event; each Fire* method raises all of them.
	/// </summary>
	public static class Photon_Events {
		public static event Action<bool> onPhotonNetworkConnected;
		public static event Action<bool> onCreatedRoom;
		public static event Action<bool> OnCreatedRoom;
		public static event Action<bool> Success_CreatedRoom;
		public static event Action<bool> Success_JoinedRandom_CreatedRoom;
		public static event Action<bool> onJoinedRoom;
		public static event Action<bool> OnJoinedRoom;
		public static event Action<bool> onFailedJoinRoom;
		public static event Action<bool> onFailedJoinRandomRoom;
		public static event Action<bool> OnFailedJoinRandomRoom;
		public static event Action<bool> Failed_JoinRandomRoom;
		public static event Action<PhotonPlayer> onPhotonPlayerDisconnected;

		public static void FirePhotonNetworkConnectedEvent(bool val) {
			if (onPhotonNetworkConnected != null)
				onPhotonNetworkConnected(val);
		}

		public static void FireCreatedRoomEvent(bool val) {
			if (onCreatedRoom != null)
				onCreatedRoom(val);
			if (OnCreatedRoom != null)
				OnCreatedRoom(val);
			if (Success_CreatedRoom != null)
				Success_CreatedRoom(val);
			// FireJoinedRoomEvent raises this event too, so a handler on this name cannot tell
			// creating from joining.
			if (Success_JoinedRandom_CreatedRoom != null)
				Success_JoinedRandom_CreatedRoom(val);
		}

		/// <summary>
		/// If both Fire methods are called for one room, the shared event reaches its listeners
		/// twice.
		/// </summary>
		public static void FireJoinedRoomEvent(bool val) {
			if (onJoinedRoom != null)
				onJoinedRoom(val);
			if (OnJoinedRoom != null)
				OnJoinedRoom(val);
			if (Success_JoinedRandom_CreatedRoom != null)
				Success_JoinedRandom_CreatedRoom(val);
		}

		/// <summary>
		/// Has a single event name, unlike the random-join failure below.
		/// </summary>
		public static void FireFailedJoinRoomEvent(bool val) {
			if (onFailedJoinRoom != null)
				onFailedJoinRoom(val);
		}

		public static void FireFailedJoinRandomRoomEvent(bool val) {
			if (onFailedJoinRandomRoom != null)
				onFailedJoinRandomRoom(val);
			if (OnFailedJoinRandomRoom != null)
				OnFailedJoinRandomRoom(val);
			if (Failed_JoinRandomRoom != null)
				Failed_JoinRandomRoom(val);
		}

		public static void FireOnPhotonPlayerDisconnectedEvent(PhotonPlayer player) {
			if (onPhotonPlayerDisconnected != null)
				onPhotonPlayerDisconnected(player);
		}
	}
}
