/*
 * Hides this box shortly after any TabButtonChanged message while it is enabled, by checking 0.05
 * s later whether it is still active.
 */
using UnityEngine;

public class BottomTabBox : HUDBox 
{
	protected override void OnScriptEnable()
	{
		Messenger<bool>.AddListener("TabButtonChanged", TabButtonChanged);
	}

	protected override void OnScriptDisable()
	{
		Messenger<bool>.RemoveListener("TabButtonChanged", TabButtonChanged);
	}

	protected virtual void TabButtonChanged(bool val)
	{
		Invoke("CheckTabBox", 0.05f);
	}

	void CheckTabBox()
	{
		if(bActive)
		{
			Hide();
		}
	}
}
