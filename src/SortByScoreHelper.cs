using System.Collections.Generic;

/// <summary>
/// Sorts players by their Scores player property, the highest first.
/// </summary>
public class SortByScoreHelper : IComparer<PhotonPlayer>
{
	public int Compare(PhotonPlayer x, PhotonPlayer y)
	{
		int scoresX = PhotonUtility.GetPlayerProperties<int>(x, PhotonEnums.Player.Scores);
		int scoresY = PhotonUtility.GetPlayerProperties<int>(y, PhotonEnums.Player.Scores);
		return scoresY.CompareTo(scoresX);
	}
}
