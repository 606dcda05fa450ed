/*
 * Sticker chooser box for chat; instance finds the scene's single box on first use, logs and
 * returns null when there is none, and drops the reference on quit.
 */
using UnityEngine;

namespace DalroMex.UI
{
	/// <summary>
	/// The stickers to pick from in a chat.
	/// </summary>
	public class Box_Stickers : HUDBox
	{
		private static Box_Stickers s_Instance = null;

		public static Box_Stickers instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType(typeof(Box_Stickers)) as Box_Stickers;
					if (s_Instance == null)
						Debug.Log("Could not locate an Box_Stickers object. \n You have to have exactly one Box_Stickers in the scene.");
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
