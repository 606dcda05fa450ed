using System.Collections.Generic;
using UnityEngine;
using AldaRex;

namespace DalroMex.UI
{
	/// <summary>
	/// The list of a chat box: its lines in the order they are shown, the newest last. There is no screen
	/// to clip to, so every line is in view.
	/// </summary>
	public class Adapter_OSAChat : MonoBehaviour
	{
		public List<PR_ChatMessage> Items = new List<PR_ChatMessage>();

		public void ResetItems(List<PR_ChatMessage> items)
		{
			Items = new List<PR_ChatMessage>(items);
		}

		public void CreateItems(List<PR_ChatMessage> items)
		{
			Items.AddRange(items);
		}

		public void AddItem(PR_ChatMessage item)
		{
			Items.Add(item);
		}

		// every line is in view already
		public void ScrollToLast()
		{
		}
	}
}
