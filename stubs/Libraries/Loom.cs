// Replacement of Loom, the common Unity thread helper: RunAsync runs an action on a pool thread (an exception
// in it is logged and dropped, as Loom's try/catch does); QueueOnMainThread runs one on the main thread at the
// next frame.
using System;
using System.Threading;
using UnityEngine;

public class Loom : MonoBehaviour
{
	public static Thread RunAsync(Action a)
	{
		ThreadPool.QueueUserWorkItem(_ =>
		{
			try { a(); }
			catch (Exception e) { Debug.LogError(e.ToString()); }
		});
		return null;
	}

	public static void QueueOnMainThread(Action action)
	{
		Host.Post(action);
	}
}
