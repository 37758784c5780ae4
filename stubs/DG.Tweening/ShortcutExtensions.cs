// Stand-in for the DOTween library's ShortcutExtensions (DG.Tweening): tweens made straight from
// engine objects (their target is the object), and control of every tween of one target.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			var t = DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration);
			t.target = target;
			return t;
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
		{
			var t = DOTween.To(() => target.position, x => target.position = x, endValue, duration);
			t.target = target;
			return t;
		}

		/// <summary>
		/// Pushes the scale by punch and lets it spring back: vibrato swings over the duration,
		/// each later swing smaller by elasticity (0 to 1); it ends at the scale it started from.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			int swings = vibrato < 1 ? 1 : vibrato;
			float damping = Mathf.Clamp01(elasticity);
			var t = DOTween.ApplyTo<Vector3, VectorOptions>(() => target.localScale, x => target.localScale = x, punch, duration, (start, p, f) =>
			{
				double wave = Math.Sin(f * Math.PI * swings);
				double fade = 1.0 - damping * f;
				return start + p * (float)(wave * fade);
			});
			t.target = target;
			return t;
		}

		/// <summary>Kills the tweens of this target (completing them first if asked); returns how many.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.KillTarget(target, complete);
		}

		/// <summary>Completes the tweens of this target; returns how many.</summary>
		public static int DOComplete(this Component target, bool withCallbacks = false)
		{
			return DOTween.CompleteTarget(target, withCallbacks);
		}
	}
}
