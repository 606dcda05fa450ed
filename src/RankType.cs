/// <summary>
/// The player's rank, one step per 5 rank points (rank_points / 5). Nine ranks share one rank
/// icon (rank_points / 45), so each tier below matches one icon.
/// </summary>
public enum RankType
{
	Bronze1, Bronze2, Bronze3, Bronze4, Bronze5, Bronze6, Bronze7, Bronze8, Bronze9,
	Silver1, Silver2, Silver3, Silver4, Silver5, Silver6, Silver7, Silver8, Silver9,
	Gold1, Gold2, Gold3, Gold4, Gold5, Gold6, Gold7, Gold8, Gold9,
	Platinum1, Platinum2, Platinum3, Platinum4, Platinum5, Platinum6, Platinum7, Platinum8, Platinum9,
	Diamond1, Diamond2, Diamond3, Diamond4, Diamond5, Diamond6, Diamond7, Diamond8, Diamond9,
	Master1, Master2, Master3, Master4, Master5, Master6, Master7, Master8, Master9
}
