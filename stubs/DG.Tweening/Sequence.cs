// Stand-in for the DOTween library's Sequence (DG.Tweening): tweens and callbacks laid out on one
// timeline. The sequence drives the tweens put into it.
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		class Item
		{
			public float time;
			public Tween tween;
			public TweenCallback callback;
		}

		readonly List<Item> items = new List<Item>();
		float lastInsertTime;
		float appliedPosition = -1f;

		internal Sequence()
		{
			easeType = Ease.Linear;
		}

		/// <summary>
		/// Pauses the sequence. Also a member here (not only the extension), because the game
		/// pauses and plays sequences in files that do not import DG.Tweening.
		/// </summary>
		public Sequence Pause()
		{
			DoPause();
			return this;
		}

		public Sequence Play()
		{
			DoPlay();
			return this;
		}

		internal void AddTween(float time, Tween tween)
		{
			DOTween.RemoveFromActive(tween);
			tween.sequenceParent = this;
			tween.isPlaying = true;
			if (tween.loops < 0)
			{
				tween.loops = 1;
			}
			items.Add(new Item { time = time, tween = tween });
			lastInsertTime = time;
			float end = time + tween.delay + tween.FullDuration;
			if (end > duration)
			{
				duration = end;
			}
		}

		internal void AddCallback(float time, TweenCallback callback)
		{
			items.Add(new Item { time = time, callback = callback });
			if (time > duration)
			{
				duration = time;
			}
		}

		internal float LastInsertTime
		{
			get { return lastInsertTime; }
		}

		internal override void Startup()
		{
		}

		internal override void Apply(float loopPosition, bool withCallbacks)
		{
			float p = loopPosition;
			if (easeType != Ease.Linear && duration > 0f)
			{
				p = Core.Easing.EaseManager.Evaluate(easeType, loopPosition, duration) * duration;
			}

			if (p < appliedPosition)
			{
				// Going back (a new loop or a jump back) sends every tween to its start, the later
				// ones first, and then plays forward to the new position.
				for (int i = items.Count - 1; i >= 0; i--)
				{
					if (items[i].tween != null)
					{
						items[i].tween.Rewind();
					}
				}
				appliedPosition = -1f;
				withCallbacks = withCallbacks && loopType == LoopType.Restart;
			}

			for (int i = 0; i < items.Count; i++)
			{
				Item item = items[i];
				if (item.callback != null)
				{
					if (withCallbacks && item.time > appliedPosition && item.time <= p)
					{
						item.callback();
					}
					continue;
				}
				Tween tween = item.tween;
				float start = item.time + tween.delay;
				if (p < start || (tween.isComplete && appliedPosition >= start + tween.FullDuration))
				{
					continue;
				}
				tween.elapsedDelay = tween.delay;
				tween.DoGoto(p - start, withCallbacks);
			}
			appliedPosition = p;
		}

		internal void KillNested()
		{
			foreach (Item item in items)
			{
				if (item.tween != null)
				{
					Sequence nested = item.tween as Sequence;
					if (nested != null)
					{
						nested.KillNested();
					}
					item.tween.active = false;
				}
			}
		}
	}
}
