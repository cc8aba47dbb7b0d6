// Stand-in for DOTween (DG.Tweening): fades and scales that move linearly over the frames, driven by
// a hidden MonoBehaviour's Update, with OnComplete at the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear }

	public class Tween
	{
		internal float duration, elapsed;
		internal int frame;
		internal Action<float> apply;
		internal TweenCallback onComplete;
	}

	public class Tweener : Tween { }

	public static class DOTweenExtensions
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			float from = target.alpha;
			return TweenDriver.Play(duration, f => target.alpha = from + (endValue - from) * f);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			var from = target.localScale;
			return TweenDriver.Play(duration, f => target.localScale = from + (endValue - from) * f);
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween => t;

		// Stops the tween; its OnComplete runs only when complete is asked for.
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !TweenDriver.tweens.Remove(t) || !complete) return;
			t.apply(1);
			t.onComplete?.Invoke();
		}
	}

	class TweenDriver : MonoBehaviour
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static TweenDriver driver;

		internal static Tweener Play(float duration, Action<float> apply)
		{
			if (driver == null)
			{
				tweens.Clear();
				driver = new GameObject("[DOTween]").AddComponent<TweenDriver>();
			}
			var t = new Tweener { duration = duration, apply = apply, frame = PlayerLoop.frame };
			tweens.Add(t);
			return t;
		}

		// A tween moves from the frame after the one that made it.
		void Update()
		{
			foreach (var t in tweens.ToList().Where(t => tweens.Contains(t) && t.frame < PlayerLoop.frame))
			{
				t.elapsed += Time.deltaTime;
				float f = t.duration > 0 ? Math.Min(1, t.elapsed / t.duration) : 1;
				t.apply(f);
				if (f >= 1 && tweens.Remove(t)) t.onComplete?.Invoke();
			}
		}
	}
}
