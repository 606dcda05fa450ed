using UnityEngine;
using AldaRex;

/// <summary>
/// A game on the games lists (a row of their scrollers, or spawned by Box_MyGames): its title.
/// </summary>
public class GameItem : EnhancedScrollerCellViewItem
{
	public void FillData(PR_Game game)
	{
		Initialise(game);
	}

	protected override void AssignData<T>(T data)
	{
		txtTitle.SetText((data as PR_Resource).title, false);
	}

	public void DeSpawn()
	{
		SpawnManager.instance.DeSpawn(this);
	}
}
