// Stand-in for the DOTween library's DOTween (DG.Tweening): the tween manager. Tweens advance when
// the stand-in's frame loop calls ManualUpdate once a frame with the frame's times.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		internal const Ease defaultEaseType = Ease.OutQuad;

		static readonly List<Tween> tweens = new List<Tween>();

		/// <summary>The tweens now playing, or null when none is, as DOTween answers.</summary>
		public static List<Tween> PlayingTweens()
		{
			List<Tween> playing = null;
			foreach (Tween tween in tweens)
			{
				if (tween.active && tween.isPlaying)
				{
					if (playing == null)
					{
						playing = new List<Tween>();
					}
					playing.Add(tween);
				}
			}
			return playing;
		}

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return ApplyTo<float, FloatOptions>(getter, setter, endValue, duration, (s, e, f) => s + (e - s) * f);
		}

		public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return ApplyTo<int, NoOptions>(getter, setter, endValue, duration, (s, e, f) => (int)Math.Round(s + (e - s) * (double)f));
		}

		public static TweenerCore<long, long, NoOptions> To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
		{
			return ApplyTo<long, NoOptions>(getter, setter, endValue, duration, (s, e, f) => (long)Math.Round(s + (e - s) * (double)f));
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return ApplyTo<Vector3, VectorOptions>(getter, setter, endValue, duration, (s, e, f) => s + (e - s) * f);
		}

		public static Sequence Sequence()
		{
			var sequence = new Sequence();
			tweens.Add(sequence);
			return sequence;
		}

		/// <summary>
		/// Advances every running tween by one frame: deltaTime for tweens on scaled time,
		/// unscaledDeltaTime for those set to update independently. Finished tweens are killed.
		/// A tween whose target object was destroyed, or whose update throws, is killed (DOTween's
		/// safe mode).
		/// </summary>
		public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (!tween.active)
				{
					continue;
				}
				UnityEngine.Object unityTarget = tween.target as UnityEngine.Object;
				if ((object)unityTarget != null && unityTarget == null)
				{
					Debugger.LogVerbose("a tween's target was destroyed: the tween is killed");
					Kill(tween);
					continue;
				}
				try
				{
					tween.Advance(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogWarning("DOTween ► an error inside a tween was caught and the tween killed: " + e);
					Kill(tween);
				}
			}
		}

		internal static TweenerCore<T, T, TOptions> ApplyTo<T, TOptions>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> evaluate) where TOptions : struct
		{
			var tweener = new TweenerCore<T, T, TOptions>();
			tweener.getter = getter;
			tweener.setter = setter;
			tweener.endValue = endValue;
			tweener.duration = duration < 0f ? 0f : duration;
			tweener.readStart = () => getter();
			tweener.evaluate = evaluate;
			tweens.Add(tweener);
			return tweener;
		}

		/// <summary>Kills every tween (the engine stand-in starting afresh).</summary>
		internal static void Clear()
		{
			foreach (Tween tween in tweens.ToArray())
			{
				tween.active = false;
				tween.isPlaying = false;
			}
			tweens.Clear();
		}

		internal static void RemoveFromActive(Tween tween)
		{
			tweens.Remove(tween);
		}

		internal static void Kill(Tween tween)
		{
			if (tween.sequenceParent != null)
			{
				return;
			}
			Sequence sequence = tween as Sequence;
			if (sequence != null)
			{
				sequence.KillNested();
			}
			tween.active = false;
			tween.isPlaying = false;
			tweens.Remove(tween);
		}

		/// <summary>Kills the running tweens of a target, completing them first if asked.</summary>
		internal static int KillTarget(object target, bool complete)
		{
			int count = 0;
			foreach (Tween tween in tweens.ToArray())
			{
				if (tween.active && ReferenceEquals(tween.target, target))
				{
					if (complete)
					{
						tween.Complete();
					}
					Kill(tween);
					count++;
				}
			}
			return count;
		}

		/// <summary>Completes the running tweens of a target.</summary>
		internal static int CompleteTarget(object target, bool withCallbacks)
		{
			int count = 0;
			foreach (Tween tween in tweens.ToArray())
			{
				if (tween.active && ReferenceEquals(tween.target, target) && !tween.isComplete && tween.loops >= 0)
				{
					tween.Complete(withCallbacks);
					count++;
				}
			}
			return count;
		}
	}
}
