/*
 * Loading screen that shows a random tip, waits two seconds, starts an asynchronous level load and
 * hides one second after the load completes. Meanwhile Update shows the load progress as a
 * percentage and starts the fade-out once progress passes 0.8.
 */
using UnityEngine;
using System.Collections;

public class LoadingBox : HUDBox 
{
	public FontSelector txtProgress;
	public FontSelector txtTip;

	private AsyncOperation async;
	private bool bLoaded = false;
	
	static LoadingBox s_Instance = null;
	public static LoadingBox instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(LoadingBox)) as LoadingBox;
				if (LoadingBox.s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	protected override void Started()
	{
		base.Started ();
		if (!AldaRex.PR_Config.bReleaseVersion) {
			Debug.Log ("Loading box started.");
		}
	}

	/// <summary>
	/// Left empty so the base popup handling does not deactivate the box.
	/// </summary>
	protected override void DeactivatePopupBox()
	{
		// Overiden and keep empty to follow the load level event only.
	}

	public void StartLoadLevelAsync()
	{
		Show();
		string[] tips = { "ID_Tips01", "ID_Tips02", "ID_Tips03", "ID_Tips04", "ID_Tips05", "ID_Tips06" };
		// Random.Range with int arguments excludes the upper bound, so each of the six tips can be
		// picked.
		string sTip = tips [Random.Range (0, tips.Length)];
		txtTip.SetText (sTip, true);

		if ( txtProgress != null ) txtProgress.SetText("0%");
		StartCoroutine(LoadLevelAsync());
	}

	IEnumerator LoadLevelAsync()
	{
		yield return new WaitForSeconds(2.0F);

		string strLevelName = string.Empty;

		async = Application.LoadLevelAsync(strLevelName);
		yield return async;

		if (!AldaRex.PR_Config.bReleaseVersion) {
			Debug.Log ("Loading complete");
		}

		Invoke( "Hide", 1 );
	}

	void Update()
	{
		if( async != null )
		{
			if( async.progress > 0.8f && !bLoaded )
			{
				// bLoaded makes sure the fade-out starts only once per load.
				bLoaded = true;
				FadeManager.instance.FadeOut();
			}
			if( txtProgress != null ) txtProgress.SetText(( int )( async.progress * 100 ) + "%" );
		}
	}
}
