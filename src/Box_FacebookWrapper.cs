/*
 * Shares a store link or sends app invites through the Facebook SDK, and grants credits when
 * either succeeds. If the user is not logged in, it starts the login and remembers which action
 * was asked for. The registration event, subscribed only while the box is enabled, then replays
 * that action, with share checked before invite. Each success shows the busy indicator again for
 * the credit request, and that request's callback hides it and reports the reward.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using System.Linq;
using System;

public class Box_FacebookWrapper : HUDBox
{
	bool bSharing = false;
	bool bInviting = false;
	int friendsInvited = 0;
	
	protected override void OnScriptEnable()
	{
		base.OnScriptEnable ();
		
		// Paired with the removal in OnScriptDisable, so a login that finishes while the box is
		// disabled triggers no replay here.
		AldaRex.PR_Events.onUserRegistered += onUserRegistered;
	}
	
	protected override void OnScriptDisable()
	{
		base.OnScriptDisable ();
		
		AldaRex.PR_Events.onUserRegistered -= onUserRegistered;
	}

	protected void onShareOnFacebook()
	{
		if(FB.IsLoggedIn)
		{
			BusyIndicatorBox.instance.Show();

			var link = Config_Links.GetStoreLink();
			var linkname = Localisation.instance.GetText("ID_Show");
			var imageLink = Config_Links.Icon_Link;
			var description = Localisation.instance.GetText("ID_SharingMessage");
			
			Facebook.Unity.FB.ShareLink (new Uri(link), linkname, description, new Uri(imageLink), onShareResult);
		} else
		{
			AldaRex.AldaRex.LoginWithFacebook();
			bSharing = true;
		}
	}

	protected void onShareResult(IShareResult result)
	{
		// Cancelled or failed shares only hide the busy indicator and grant nothing.
		if(!result.Cancelled && string.IsNullOrEmpty(result.Error))
		{
			AnalyticsManager.instance.AddShareOnFacebook();
			BusyIndicatorBox.instance.Show();
			AldaRex.PR_PlayerBase.AddCredits(200L, "facebook_share", "facebook_share", callbackUpdateCreditsFBShare);
		} else
		{
			BusyIndicatorBox.instance.Hide();
		}
	}
	
	protected int callbackUpdateCreditsFBShare(WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		
		if (string.IsNullOrEmpty (www.error))
		{
			UI_MessageBox.instance.Show(this.gameObject, Localisation.instance.GetText("ID_Congratulations"), string.Format(Localisation.instance.GetText ("ID_Reward_ShareFacebook"), 200));
		} 
		
		else
			UI_MessageBox.instance.Show(this.gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);

		return 0;
	}

	protected void onInviteFriends()
	{
		if(FB.IsLoggedIn)
		{
			BusyIndicatorBox.instance.Show();
			string link = Config_Links.GetStoreLink();
			string linkname = Localisation.instance.GetText("ID_Show");
			string image_link = Config_Links.Icon_Link;
			string description = Localisation.instance.GetText("ID_SharingMessage");
			string[] excludeIds = new string[]{ };
			// The app_non_users filter limits the request dialog to people who do not use the app
			// yet.
			var exFilters = new List<object> { "app_non_users" };
			
			Facebook.Unity.FB.AppRequest (description, null, exFilters, null, 0, string.Empty, string.Empty, onInviteResult);
		} else
		{
			AldaRex.AldaRex.LoginWithFacebook();
			bInviting = true;
		}
	}

	protected void onInviteResult(IAppRequestResult result)
	{
		if(!result.Cancelled && string.IsNullOrEmpty(result.Error))
		{
			AnalyticsManager.instance.AddFacebookFriendsInvited();
			BusyIndicatorBox.instance.Show();
			// Kept in a field so the callback reports the same reward that was requested. For
			// example, 4 recipients give 30 × 4 = 120 credits.
			friendsInvited = result.To.Count();
			AldaRex.PR_PlayerBase.AddCredits(30 * friendsInvited, "facebook_invite", "facebook_invite", callbackUpdateCreditsFBInvite);
		} else
		{
			BusyIndicatorBox.instance.Hide();
		}
	}
	
	protected int callbackUpdateCreditsFBInvite(WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		
		if (string.IsNullOrEmpty (www.error))
		{
			UI_MessageBox.instance.Show(this.gameObject, Localisation.instance.GetText("ID_Congratulations"), string.Format(Localisation.instance.GetText ("ID_Reward_ShareFacebook"), 30 * friendsInvited));
		} 
		
		else
			UI_MessageBox.instance.Show(this.gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		
		return 0;
	}

	void onUserRegistered(bool val)
	{
		if(bSharing)
		{
			// The flag is cleared before the retry so a second registration event does not repeat
			// the action.
			bSharing = false;
			onShareOnFacebook();
		} else if(bInviting)
		{
			bInviting = false;
			onInviteFriends();
		}
	}
}
