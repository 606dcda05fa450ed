using System.Collections;
using UnityEngine;
using AldaRex;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// A tab of the dashboard (news, friends, clan, referrals, ...), switched on while it is the tab shown.
/// Each time it is switched on it may refresh (bCanRefresh) and loads its list (onRefresh); a moment
/// later it may initialise (bCanInitialise) and loads again, for the tabs that wait for that. A
/// dashboard refresh (PR_Events.FireDashboardRefresh) reloads the tab that is on. Subclasses hook in
/// through OnScriptEnable and OnScriptDisable. A tab with a list keeps its rows (server records) in _data
/// (also named dataList) and shows them through its scroller, one copy of cellViewPrefab (the scene sets
/// it) for each row.
/// </summary>
public class DashboardBox : MonoBehaviour, IEnhancedScrollerDelegate
{
	public EnhancedScroller scroller;
	public EnhancedScrollerCellViewItem cellViewPrefab;

	protected SmallList<PR_Resource> _data = new SmallList<PR_Resource>();

	protected SmallList<PR_Resource> dataList
	{
		get { return _data; }
	}

	// the items a tab makes for its rows itself
	protected ArrayList itemsList = new ArrayList();

	protected bool bCanRefresh = false;
	protected bool bCanInitialise = false;
	protected bool bInitialised = false;

	// how long after being switched on the tab may initialise
	protected float fInitialiseDelay = 0.2f;

	void Awake()
	{
		scroller.Delegate = this;
	}

	void OnEnable()
	{
		bCanRefresh = true;
		PR_Events.OnDashboardRefresh += onDashboardRefresh;
		OnScriptEnable();
		onRefresh();
		Invoke("MakeCanInitialise", fInitialiseDelay);
	}

	void OnDisable()
	{
		bCanInitialise = false;
		CancelInvoke("MakeCanInitialise");
		PR_Events.OnDashboardRefresh -= onDashboardRefresh;
		OnScriptDisable();
	}

	void MakeCanInitialise()
	{
		bCanInitialise = true;
		onRefresh();
	}

	// brings the tab up: switched on (and so refreshed, as each time it is switched on)
	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	void onDashboardRefresh(bool bForceRefresh)
	{
		if (gameObject.activeSelf)
		{
			onRefresh();
		}
	}

	protected virtual void onRefresh()
	{
	}

	protected virtual void OnScriptEnable()
	{
	}

	protected virtual void OnScriptDisable()
	{
	}

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return _data.Count;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return 100f;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		EnhancedScrollerCellViewItem cellView = scroller.GetCellView(cellViewPrefab) as EnhancedScrollerCellViewItem;
		cellView.Initialise(_data[dataIndex] as BaseEnhancedScrollerData);
		return cellView;
	}
}
