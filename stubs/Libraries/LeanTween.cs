// Replacement of LeanTween (Dented Pixel), the tweening library: LeanTween.value/rotateLocal/alpha/cancel,
// LTDescr with setEase/setOnUpdate/setOnComplete/id, LeanTweenType. Tweens advance in LeanTween's
// own hidden object each frame and set their value; setOnComplete's action runs at the end.
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public enum LeanTweenType
{
	notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
	easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
	easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
	easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce,
	easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
}

public class LTDescr
{
	public int id;
	internal GameObject gameObject;
	internal float time;
	internal float passed;
	internal Ease ease = Ease.Linear;
	internal Action<float> onUpdateFloat;
	internal Action onComplete;
	internal Func<Action<float>> startup;   // captures the start value, returns the setter of a progress
	Action<float> apply;
	internal bool done;

	public LTDescr setEase(LeanTweenType easeType)
	{
		string name = easeType.ToString();
		ease = name.StartsWith("ease") ? (Ease)Enum.Parse(typeof(Ease), name.Substring(4)) : Ease.Linear;
		return this;
	}

	public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	// One frame; false once the tween is over.
	internal bool Advance(float dt)
	{
		if (done) return false;
		if (gameObject == null) { done = true; return false; }
		if (apply == null) apply = startup();
		passed += dt;
		float ratio = time > 0f ? Math.Min(passed / time, 1f) : 1f;
		apply(EaseManager.Evaluate(ease, ratio));
		if (ratio < 1f) return true;
		done = true;
		if (onComplete != null) onComplete();
		return false;
	}
}

public class LeanTween : MonoBehaviour
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween runner;
	static int lastId;

	static LTDescr Push(GameObject gameObject, float time, Func<Action<float>> startup)
	{
		if (runner == null)
		{
			tweens.Clear();
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		LTDescr d = new LTDescr { id = ++lastId, gameObject = gameObject, time = time, startup = startup };
		tweens.Add(d);
		return d;
	}

	void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!d.Advance(Time.deltaTime)) tweens.Remove(d);
		}
	}

	// Tweens a number; setOnUpdate receives it each frame.
	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		LTDescr d = null;
		d = Push(gameObject, time, () => e => { if (d.onUpdateFloat != null) d.onUpdateFloat(from + (to - from) * e); });
		return d;
	}

	public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
	{
		return Push(gameObject, time, () => e => callOnUpdate(from + (to - from) * e));
	}

	// Turns the local euler angles to the given ones, each axis to the nearest equivalent angle.
	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Push(gameObject, time, () =>
		{
			Vector3 from = t.localEulerAngles;
			Vector3 target = new Vector3(ClosestRot(from.x, to.x), ClosestRot(from.y, to.y), ClosestRot(from.z, to.z));
			return e => t.localEulerAngles = from + (target - from) * e;
		});
	}

	// Fades the alpha of the object's renderer material.
	public static LTDescr alpha(GameObject gameObject, float to, float time)
	{
		Renderer r = gameObject.GetComponent<Renderer>();
		return Push(gameObject, time, () =>
		{
			if (r == null) return e => { };
			float from = r.material.color.a;
			return e =>
			{
				Color c = r.material.color;
				c.a = from + (to - from) * e;
				r.material.color = c;
			};
		});
	}

	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr d in tweens)
		{
			if (d.gameObject == gameObject) d.done = true;
		}
	}

	static float ClosestRot(float from, float to)
	{
		float best = to;
		foreach (float c in new[] { to - 360f, to + 360f })
		{
			if (Math.Abs(c - from) < Math.Abs(best - from)) best = c;
		}
		return best;
	}
}
