using UnityEngine;
using UnityEngine.UI;
using AldaRex;

namespace DalroMex.UI
{
	/// <summary>
	/// A logo on the clan logo chooser: tapping it makes it the new clan's logo (PR_Events.onClanLogoChanged).
	/// </summary>
	public class ClanLogoButton : MonoBehaviour
	{
		public UI_Button btnLogo;
		public Image imgLogo;

		[System.NonSerialized]
		public Sprite logo;

		void Start()
		{
			btnLogo.AddEventListener(gameObject, "onLogo", "onSelectionChanged");
		}

		public void Initialise(Sprite logo)
		{
			this.logo = logo;
			imgLogo.sprite = logo;
		}

		void onLogo()
		{
			PR_Events.FireClanLogoChanged(logo);
		}

		public void DeSpawn()
		{
			SpawnManager.instance.DeSpawn(this);
		}
	}
}
