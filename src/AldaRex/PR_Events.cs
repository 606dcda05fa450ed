/*
 * Static publish hub: game code subscribes to these events, and web-layer code calls the matching
 * Fire method with a success flag or a payload. Each Fire method checks for listeners first,
 * because raising an event with no subscribers would throw a NullReferenceException. Handlers run
 * synchronously on the caller's thread in the order they subscribed. Because the events are
 * static, subscribers stay attached until they unsubscribe themselves.
 */
using System;
using UnityEngine;

namespace AldaRex {
	/// <summary>
	/// Static event hub of the web layer: each Fire* method raises its event when someone listens.
	/// </summary>
	public static class PR_Events {
		public static event Action<bool> onUserAuthorised;
		public static event Action<bool> onUserRegistered;
		public static event Action<bool> onPlayerRefresh;
		public static event Action<bool> onUserRefresh;
		public static event Action<bool> onConfigurationsLoaded;
		public static event Action<bool> onDashboardRefresh;
		/// <summary>
		/// This event differs from onDashboardRefresh only in case; the two are separate events
		/// with separate subscriber lists.
		/// </summary>
		public static event Action<bool> OnDashboardRefresh;
		public static event Action<bool> inviteAccepted;
		public static event Action<bool> onAuctionCreated;
		public static event Action<bool> onAuctionBid;
		public static event Action<Sprite> onClanLogoChanged;
		public static event Action<PR_Clan> onClanInfoUpdated;
		public static event Action<string> onVerificationCodeReceived;
		public static event Action<System.Collections.Generic.List<AndroidPermissionRequestResult>> OnAndroidPermissionCallback;

		public static void FireAndroidPermissionCallback(System.Collections.Generic.List<AndroidPermissionRequestResult> results) {
			if (OnAndroidPermissionCallback != null)
				OnAndroidPermissionCallback(results);
		}

		public static void FireUserAuthorisedEvent(bool val) {
			if (onUserAuthorised != null)
				onUserAuthorised(val);
		}

		/// <summary>
		/// The Facebook sign-in chain calls this on every outcome, so listeners must handle both
		/// true and false.
		/// </summary>
		public static void FireUserRegisteredEvent(bool val) {
			if (onUserRegistered != null)
				onUserRegistered(val);
		}

		public static void FirePlayerRefreshEvent(bool val) {
			if (onPlayerRefresh != null)
				onPlayerRefresh(val);
		}

		public static void FireUserRefreshEvent(bool val) {
			if (onUserRefresh != null)
				onUserRefresh(val);
		}

		public static void FireConfigurationsLoaded(bool val) {
			if (onConfigurationsLoaded != null)
				onConfigurationsLoaded(val);
		}

		/// <summary>
		/// Raises both dashboard events with the same value, the lower-case spelling first, so
		/// listeners on either name are told.
		/// </summary>
		public static void FireDashboardRefresh(bool val) {
			if (onDashboardRefresh != null)
				onDashboardRefresh(val);
			if (OnDashboardRefresh != null)
				OnDashboardRefresh(val);
		}

		public static void FireInviteAccepted(bool val) {
			if (inviteAccepted != null)
				inviteAccepted(val);
		}

		public static void FireAuctionCreatedEvent(bool val) {
			if (onAuctionCreated != null)
				onAuctionCreated(val);
		}

		public static void FireAuctionBidEvent(bool val) {
			if (onAuctionBid != null)
				onAuctionBid(val);
		}

		public static void FireClanLogoChanged(Sprite logo) {
			if (onClanLogoChanged != null)
				onClanLogoChanged(logo);
		}

		public static void FireClanInfoUpdated(PR_Clan clan) {
			if (onClanInfoUpdated != null)
				onClanInfoUpdated(clan);
		}

		public static void FireVerificationCodeReceived(string code) {
			if (onVerificationCodeReceived != null)
				onVerificationCodeReceived(code);
		}
	}
}
