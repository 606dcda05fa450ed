using UnityEngine;
using AldaRex;

/// <summary>
/// A game on the games lists: its title; tapping opens its store page.
/// </summary>
public class GameItem : MonoBehaviour
{
	public FontSelector txtTitle;
	public UI_Button btnOpen;

	[System.NonSerialized]
	public PR_Game game;

	void Start()
	{
		btnOpen.AddEventListener(gameObject, "onOpen", "onSelectionChanged");
	}

	public void FillData(PR_Game game)
	{
		this.game = game;
		txtTitle.SetText(game.title, false);
	}

	void onOpen()
	{
		Application.OpenURL(game.store_url);
	}

	public void DeSpawn()
	{
		SpawnManager.instance.DeSpawn(this);
	}
}
