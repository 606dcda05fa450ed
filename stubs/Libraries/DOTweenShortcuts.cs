// Replacement of DOTween's shortcut extension methods (ShortcutExtensions, DOTweenModuleUI): the DO* calls the
// game makes on Transform, RectTransform and Image. Each builds a tween from the value the target has when the
// tween starts (after its delay) to the end value.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return TweenUtil.Vector(target, endValue, duration, false, () => target.localScale, v => target.localScale = v);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return TweenUtil.Vector(target, endValue, duration, snapping, () => target.position, v => target.position = v);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return TweenUtil.Vector(target, endValue, duration, snapping, () => target.localPosition, v => target.localPosition = v);
		}

		// Fast takes the shortest way round on each axis; FastBeyond360 turns through the full difference.
		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			var t = new TweenerCore<Quaternion, Vector3, QuaternionOptions>();
			t.target = target;
			t.duration = duration;
			t.endValue = endValue;
			t.plugOptions.rotateMode = mode;
			t.startup = () =>
			{
				Vector3 from = target.eulerAngles;
				Vector3 delta = endValue - from;
				if (mode == RotateMode.Fast)
					delta = new Vector3(TweenUtil.ShortAngle(delta.x), TweenUtil.ShortAngle(delta.y), TweenUtil.ShortAngle(delta.z));
				// An ease that goes past 1, such as OutBack, snaps to the end rotation while it is
				// past 1 here. In DOTween the rotation overshoots like any other value.
				return e => target.eulerAngles = e >= 1f ? endValue : from + delta * e;
			};
			return DOTween.Add(t);
		}
	}

	public static class DOTweenModuleUI
	{
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return TweenUtil.Vector(target, endValue, duration, snapping, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
		{
			var t = new TweenerCore<Color, Color, ColorOptions>();
			t.target = target;
			t.duration = duration;
			t.endValue = endValue;
			t.startup = () =>
			{
				Color from = target.color;
				return e => target.color = new Color(from.r + (endValue.r - from.r) * e, from.g + (endValue.g - from.g) * e,
					from.b + (endValue.b - from.b) * e, from.a + (endValue.a - from.a) * e);
			};
			return DOTween.Add(t);
		}
	}

	internal static class TweenUtil
	{
		internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector(object target, Vector3 endValue, float duration, bool snapping,
			Func<Vector3> get, Action<Vector3> set)
		{
			var t = new TweenerCore<Vector3, Vector3, VectorOptions>();
			t.target = target;
			t.duration = duration;
			t.endValue = endValue;
			t.plugOptions.snapping = snapping;
			t.startup = () =>
			{
				Vector3 from = get();
				return e =>
				{
					Vector3 v = from + (endValue - from) * e;
					if (snapping) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
					set(v);
				};
			};
			return DOTween.Add(t);
		}

		internal static float ShortAngle(float a)
		{
			a %= 360f;
			if (a > 180f) a -= 360f;
			if (a < -180f) a += 360f;
			return a;
		}
	}
}
