using UnityEngine;
using AldaRex;

namespace DalroMex.UI
{
	/// <summary>
	/// One sticker of Box_Stickers: a sellable item with its images.
	/// </summary>
	public class StickerItem : MonoBehaviour
	{
		public PR_SellableItem sticker = new PR_SellableItem();
	}
}
