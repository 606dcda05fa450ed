/*
 * Opened by the boss fight's Fight button. It wires the invite and play buttons to handlers by
 * name and, on back, returns to Box_BossFight only when the last recorded menu is the boss fight
 * menu.
 */
using UnityEngine;
using AldaRex;

public class Box_BossFightInvites : HUDBox 
{
	private static Box_BossFightInvites s_Instance = null;
	public static Box_BossFightInvites instance {
		get 
		{
			if (s_Instance == null) 
			{
				s_Instance = FindObjectOfType(typeof (Box_BossFightInvites)) as Box_BossFightInvites;
				if (s_Instance == null) 
				{
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
				
			}
			
			return s_Instance;
		}
	}
	
	void OnApplicationQuit ()
	{
		s_Instance = null;
	}

	public BossFight_FriendItem[] friendItems;

	public UI_Button btnInviteClanMembers;
	public UI_Button btnPlay;

	protected override void Started ()
	{
		base.Started ();
		btnInviteClanMembers.AddEventListener(gameObject, "onInviteClanMembers", "onSelectionChanged");
		btnPlay.AddEventListener(gameObject, "onPlay", "onSelectionChanged");
	}

	protected override void onBack ()
	{
		Hide();
		// onFight sets lastMenu to BossFightMenu before showing this box; on any other path, back
		// only closes it.
		if(GlobalVariables.lastMenu == MenuType.BossFightMenu)
		{
			Box_BossFight.instance.Show ();
		}
	}
	
	public override void Show ()
	{
		base.Show ();
	}
}
