/*
 * Shows the player's own referral code and, when a referrer is recorded, that referrer's name and
 * picture.
 */
using UnityEngine;
using AldaRex;

public class Box_RefereeInfo : HUDBox
{
	public FontSelector txtReferee;
	public UnityEngine.UI.Text txtYourCode;
	public UI_Image imgIcon;
	public Sprite defaultAvater;
	
	private static Box_RefereeInfo s_Instance = null;

	public static Box_RefereeInfo instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (Box_RefereeInfo)) as Box_RefereeInfo;
				if (s_Instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}
			return s_Instance;
		}
	}
	
	void OnApplicationQuit() 
	{
		s_Instance = null;
	}

	public override void Show()
	{
		base.Show();
		// Read straight from GlobalVariables.Player, so it reflects the last loaded player.
		txtYourCode.text = GlobalVariables.Player.referral_code;
		string refereeName = PR_Utility.ParseString(GlobalVariables.Player.referee_player, "name", false);
		string refereeFBId = PR_Utility.ParseString(GlobalVariables.Player.referee_player, "fb_id", false);
		// The default avatar stays unless a referee name is found. In that case the name label is
		// set and the picture is loaded from the referee's fb_id.
		imgIcon.AssignDefault(defaultAvater);
		if (!string.IsNullOrEmpty(refereeName))
		{
			txtReferee.SetText(refereeName, false, ELanguage.None, false);
			imgIcon.LoadImage(refereeFBId, true, null);
		}
	}
}
