using UnityEngine;

namespace DalroMex.UI
{
	/// <summary>
	/// The list of the player's chats, that a private or clan chat goes back to.
	/// </summary>
	public class Box_ChatList : HUDBox
	{
		private static Box_ChatList s_Instance = null;

		public static Box_ChatList instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType(typeof(Box_ChatList)) as Box_ChatList;
					if (s_Instance == null)
						Debug.Log("Could not locate an Box_ChatList object. \n You have to have exactly one Box_ChatList in the scene.");
				}
				return s_Instance;
			}
		}

		void OnApplicationQuit()
		{
			s_Instance = null;
		}
	}
}
