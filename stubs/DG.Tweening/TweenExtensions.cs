// Stand-in for the DOTween library's TweenExtensions (DG.Tweening): how a running tween is
// controlled and asked about.
using System.Collections;

namespace DG.Tweening
{
	public static class TweenExtensions
	{
		/// <summary>Sends the tween to its end and runs OnComplete (tweens that loop for ever are left).</summary>
		public static void Complete(this Tween t)
		{
			t.Complete(false);
		}

		/// <summary>withCallbacks: a sequence also runs the callbacks it passes on the way.</summary>
		public static void Complete(this Tween t, bool withCallbacks)
		{
			if (!t.active || t.sequenceParent != null || t.loops < 0)
			{
				return;
			}
			t.elapsedDelay = t.delay;
			if (!t.isComplete)
			{
				t.DoGoto(t.FullDuration, withCallbacks);
			}
			if (t.autoKill)
			{
				DOTween.Kill(t);
			}
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			if (!t.active)
			{
				return;
			}
			if (complete)
			{
				t.Complete();
			}
			DOTween.Kill(t);
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t.DoPause();
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			t.DoPlay();
			return t;
		}

		public static bool IsPlaying(this Tween t)
		{
			return t.active && t.isPlaying;
		}

		/// <summary>The length without the delay; with loops unless asked not to (infinite loops give infinity).</summary>
		public static float Duration(this Tween t, bool includeLoops = true)
		{
			return includeLoops ? t.FullDuration : t.duration;
		}

		/// <summary>Jumps to a time (loops included, delay skipped), then plays or pauses.</summary>
		public static void Goto(this Tween t, float to, bool andPlay = false)
		{
			if (!t.active || t.sequenceParent != null)
			{
				return;
			}
			t.elapsedDelay = t.delay;
			t.DoGoto(to, false);
			if (t.isComplete)
			{
				if (t.autoKill)
				{
					DOTween.Kill(t);
				}
				return;
			}
			t.isPlaying = andPlay;
		}

		/// <summary>For a coroutine: waits until the tween completes or is killed.</summary>
		public static IEnumerator WaitForCompletion(this Tween t)
		{
			while (t.active && !t.isComplete)
			{
				yield return null;
			}
		}
	}
}
