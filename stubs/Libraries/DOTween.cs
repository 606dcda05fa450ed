// Replacement of DOTween (Demigiant), the tweening library: Tween/Tweener, the Ease enum, the settings
// (SetEase, SetDelay, SetLoops, OnComplete, Kill) and DOTween.Kill. Tweens advance with the engine's frame
// loop through a hidden DOTweenComponent and set their target's value each frame; OnComplete fires at the end.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Unset, Linear,
		InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
		/// <summary>
		/// DOTween's Ease enum also has Flash, InFlash, OutFlash, InOutFlash and internal values
		/// after InOutBounce; none of them exist here.
		/// </summary>
		InBounce, OutBounce, InOutBounce
	}

	public enum LoopType { Restart, Yoyo, Incremental }

	/// <summary>
	/// DOTween's RotateMode also has WorldAxisAdd and LocalAxisAdd; this stub has only these two.
	/// </summary>
	public enum RotateMode { Fast, FastBeyond360 }

	public abstract class Tween
	{
		public object target;
		internal float duration;
		internal float delay;
		internal float delayElapsed;
		internal float elapsed;
		internal Ease ease = Ease.Unset;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenCallback onComplete;
		internal Func<Action<float>> startup;   // captures the start value, returns the setter of a progress
		internal Action<float> apply;
		internal bool started;
		internal bool killed;

		float Evaluate(float t)
		{
			return EaseManager.Evaluate(ease == Ease.Unset ? DOTween.defaultEaseType : ease, t);
		}

		// One frame; false once the tween is over (completed or killed).
		internal bool Advance(float dt)
		{
			if (killed) return false;
			if (target is UnityEngine.Object o && o == null) { killed = true; return false; }
			if (!started)
			{
				delayElapsed += dt;
				if (delayElapsed < delay) return true;
				dt = delayElapsed - delay;
				started = true;
				apply = startup();
			}
			elapsed += dt;
			float p = duration > 0f ? elapsed / duration : float.PositiveInfinity;
			int done = float.IsInfinity(p) ? int.MaxValue : (int)Math.Floor(p);
			if (loops >= 0 && done >= Math.Max(loops, 1))
			{
				Finish();
				return false;
			}
			float frac = p - done;
			// Only Yoyo changes direction. Incremental plays like Restart here, with every loop
			// going from the start value to the end value. DOTween instead shifts each Incremental
			// loop on by the whole change.
			if (loopType == LoopType.Yoyo && done % 2 == 1) frac = 1f - frac;
			apply(Evaluate(frac));
			return true;
		}

		internal void Finish()
		{
			if (!started) { started = true; apply = startup(); }
			bool back = loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0;
			apply(Evaluate(back ? 0f : 1f));
			killed = true;
			if (onComplete != null) onComplete();
		}
	}

	public abstract class Tweener : Tween
	{
	}

	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;

		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent runner;

		internal static T Add<T>(T t) where T : Tween
		{
			if (runner == null)
			{
				tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
			return t;
		}

		internal static void Update(float dt)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.Advance(dt)) tweens.Remove(t);
			}
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.killed && Equals(t.target, targetOrId)) { t.Kill(complete); n++; }
			}
			return n;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.killed) return;
			if (complete) t.Finish();
			t.killed = true;
		}
	}
}

namespace DG.Tweening.Core
{
	using DG.Tweening.Plugins.Options;

	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
	{
		public T2 endValue;
		public TPlugOptions plugOptions;
	}

	// The hidden object that drives all tweens from the frame loop.
	public class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update(Time.deltaTime);
		}
	}

	// Easing curves shared by DOTween and LeanTween (same formulas as Robert Penner's).
	internal static class EaseManager
	{
		internal static float Evaluate(Ease ease, float t)
		{
			if (t <= 0f) return 0f;
			if (t >= 1f) return 1f;
			if (ease <= Ease.Linear) return t;
			int family = ((int)ease - 2) / 3, mode = ((int)ease - 2) % 3;
			if (mode == 0) return In(family, t);
			if (mode == 1) return 1f - In(family, 1f - t);
			return t < 0.5f ? In(family, 2f * t) * 0.5f : 1f - In(family, 2f - 2f * t) * 0.5f;
		}

		static float In(int family, float t)
		{
			switch (family)
			{
				case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case 1: return t * t;
				case 2: return t * t * t;
				case 3: return t * t * t * t;
				case 4: return t * t * t * t * t;
				case 5: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
				case 6: return 1f - (float)Math.Sqrt(1 - t * t);
				case 7: return t == 0f || t == 1f ? t : -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
				case 8: return t * t * (2.70158f * t - 1.70158f);
				default: return 1f - OutBounce(1f - t);
			}
		}

		static float OutBounce(float t)
		{
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	public interface IPlugOptions { }
	public struct VectorOptions : IPlugOptions { public bool snapping; }
	public struct QuaternionOptions : IPlugOptions { public RotateMode rotateMode; }
	public struct ColorOptions : IPlugOptions { public bool alphaOnly; }
	public struct FloatOptions : IPlugOptions { public bool snapping; }
}
