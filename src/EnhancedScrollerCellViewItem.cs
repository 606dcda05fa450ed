using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// A cell of a dashboard list (the prefab that DashboardBox's scroller copies for each row): Initialise
/// keeps the row's data and hands it to AssignData, which the cell fills its labels and picture from.
/// Started runs once, before the first frame of the cell.
/// </summary>
public class EnhancedScrollerCellViewItem : EnhancedScrollerCellView
{
	public UI_Image imgIcon;
	public FontSelector txtTitle;
	public FontSelector txtStatus;
	public Sprite defaultAvater;

	protected BaseEnhancedScrollerData myData;

	void Start()
	{
		Started();
	}

	protected virtual void Started()
	{
	}

	public virtual void Initialise(BaseEnhancedScrollerData data)
	{
		this.myData = data;
		AssignData(data);
	}

	protected virtual void AssignData<T>(T data)
	{
	}
}
