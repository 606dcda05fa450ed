using System.Collections;
using UnityEngine;
using AldaRex;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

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

	// how long after being switched on the tab may initialise
	protected float fInitialiseDelay = 0.2f;

	// the tab's list: the records loaded, the items made for them and the scroller that shows them
	protected SmallList<PR_Resource> _data = new SmallList<PR_Resource>();
	protected ArrayList itemsList = new ArrayList();
	public EnhancedScroller scroller;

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
