using UnityEngine;
using AldaRex;

/// <summary>
/// A tab of the dashboard (news, friends, clan, referrals, ...), switched on while it is the tab shown.
/// Each time it is switched on it may refresh (bCanRefresh) and loads its list (onRefresh); a moment
/// later it may initialise (bCanInitialise), for the tabs that wait for that. A dashboard refresh
/// (PR_Events.FireDashboardRefresh) reloads the tab that is on. Subclasses hook in through
/// OnScriptEnable and OnScriptDisable.
/// </summary>
public class DashboardBox : MonoBehaviour
{
	protected bool bCanRefresh = false;
	protected bool bCanInitialise = false;
	protected bool bInitialised = false;

	// the rows of the tab's list and its scroller
	protected EnhancedUI.SmallList<PR_Resource> _data = new EnhancedUI.SmallList<PR_Resource>();
	protected EnhancedUI.SmallList<PR_Resource> dataList = new EnhancedUI.SmallList<PR_Resource>();
	public EnhancedUI.EnhancedScroller.EnhancedScroller scroller;

	// how long after being switched on the tab may initialise
	protected float fInitialiseDelay = 0.2f;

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
}
