// Stand-in for the DOTween library's Tween (DG.Tweening): the base of tweens and sequences. It keeps
// the time of one tween on the stand-in's clock (DOTween.ManualUpdate) and runs its callbacks.
using System;

namespace DG.Tweening
{
	public abstract class Tween
	{
		public object target;

		internal float delay;
		internal float elapsedDelay;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease easeType;
		internal bool isPlaying = true;
		internal bool isComplete;
		internal bool active = true;
		internal bool autoKill = true;
		internal bool isIndependentUpdate;
		internal bool startupDone;
		internal Sequence sequenceParent;
		internal TweenCallback onComplete;
		internal int completedLoops;
		internal float position;

		/// <summary>Time elapsed in the tween, loops included; setting it jumps there.</summary>
		public float fullPosition
		{
			get { return completedLoops * duration + position; }
			set { DoGoto(value, false); }
		}

		/// <summary>The whole length, loops included (infinite loops give infinity).</summary>
		internal float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
		}

		/// <summary>Stops the tween where it is (a tween inside a sequence is left to the sequence).</summary>
		internal void DoPause()
		{
			if (active && sequenceParent == null)
			{
				isPlaying = false;
			}
		}

		/// <summary>Runs a paused tween on from where it is (a finished one stays finished).</summary>
		internal void DoPlay()
		{
			if (active && sequenceParent == null && !isComplete)
			{
				isPlaying = true;
			}
		}

		/// <summary>Reads the start values when the tween first runs.</summary>
		internal abstract void Startup();

		/// <summary>Sets the tweened values for a position inside one loop.</summary>
		internal abstract void Apply(float loopPosition, bool withCallbacks);

		/// <summary>Sends a sequenced tween back to its start, before its parent replays it.</summary>
		internal void Rewind()
		{
			if (startupDone)
			{
				DoGoto(0f, false);
			}
			completedLoops = 0;
			position = 0f;
			isComplete = false;
			isPlaying = true;
		}

		/// <summary>Advances the tween by one frame's time: first its delay, then its position.</summary>
		internal void Advance(float deltaTime)
		{
			if (!active || !isPlaying || isComplete)
			{
				return;
			}
			if (elapsedDelay < delay)
			{
				elapsedDelay += deltaTime;
				if (elapsedDelay < delay)
				{
					return;
				}
				deltaTime = elapsedDelay - delay;
				elapsedDelay = delay;
			}
			DoGoto(fullPosition + deltaTime, true);
			if (isComplete && autoKill && sequenceParent == null)
			{
				DOTween.Kill(this);
			}
		}

		/// <summary>
		/// Moves the tween to a full position, sets its values there and, when it reaches its end,
		/// marks it complete and runs OnComplete once.
		/// </summary>
		internal void DoGoto(float toPosition, bool withCallbacks)
		{
			if (!active)
			{
				return;
			}
			if (!startupDone)
			{
				startupDone = true;
				Startup();
			}
			if (toPosition < 0f)
			{
				toPosition = 0f;
			}
			bool wasComplete = isComplete;
			int previousLoopIndex = completedLoops;
			if (loops >= 0 && toPosition >= FullDuration)
			{
				completedLoops = loops;
				position = 0f;
				isComplete = true;
			}
			else
			{
				completedLoops = duration > 0f ? (int)Math.Floor(toPosition / duration) : 0;
				position = toPosition - completedLoops * duration;
				isComplete = false;
			}

			int loopIndex = isComplete ? Math.Max(loops - 1, 0) : completedLoops;
			float loopPosition = isComplete ? duration : position;
			if (loopIndex > previousLoopIndex && !wasComplete)
			{
				// The loop that was running is finished first, so its end values and callbacks
				// are not skipped when a frame crosses into the next loop.
				bool previousBackwards = loopType == LoopType.Yoyo && previousLoopIndex % 2 == 1;
				Apply(previousBackwards ? 0f : duration, withCallbacks);
			}
			if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
			{
				loopPosition = duration - loopPosition;
			}
			Apply(loopPosition, withCallbacks);

			if (isComplete && !wasComplete)
			{
				isPlaying = false;
				if (onComplete != null)
				{
					onComplete();
				}
			}
		}
	}
}
