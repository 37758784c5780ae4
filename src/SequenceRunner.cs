/*
 * Runs queued coroutine work one item at a time on an outside coroutine runner, with pause
 * support. Callers wrap a delegate and up to four arguments in a SequenceData object through the
 * QueueAppend, QueueAppendOnce, InsertAppend or QueueJoin overloads. Those overloads set how the
 * runner awaits the item and put it in QueuedSequences. Activate must be called to start
 * AwaitSequences, the loop that takes items from the front of the list: it runs wait-for-end items
 * step by step and starts join items as separate coroutines. The pause lock and App state hold
 * that loop between steps, and Deactivate stops it.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using TorviNex;
using com.torvinex.logger;
using UnityEngine;

public class SequenceRunner
{
	public IPangolinCoroutineRunner CoroutineRunner { get; private set; }
	/// <summary>
	/// True while pauseLock does not report Unlocked; PauseLock() retains the lock and returns its
	/// token.
	/// </summary>
	public bool IsPaused => !pauseLock.Unlocked;
	/// <summary>
	/// Set true when an item is taken from the queue and false only after the queue has drained, so
	/// it stays true across back-to-back items.
	/// </summary>
	public bool IsPlayingSequence { get; private set; }
	public bool HasAnythingToDo() => IsPlayingSequence || HasQueuedSequences;
	public bool HasQueuedSequences => QueuedSequences.Count > 0;
    /// <summary>
    /// A duration of 0 queues the animation so that the queue waits until every started sequence
    /// ends. Any other value starts it alongside the queue: 0.5 lets the next item start half a
    /// second after this one begins while the animation keeps running, and a negative value gives
    /// no wait at all.
    /// </summary>
    public void QueueAnimSequence(GameObject obj, string tag, float duration, bool skippable = true)
    {
        if (duration == 0)
            QueueAppend(QueueAnimSequenceInternal, obj, tag, skippable); // Wait for end.
        else
            QueueJoin(QueueAnimSequenceInternal, duration, obj, tag, skippable);
    }

    public void QueueAnimSequence(GameObject obj, string tag, bool skippable = true) // Wait for end.
    {
        QueueAnimSequence(obj, tag, 0, skippable);
    }

	/// <summary>
	/// Plays every UIAnimSequence matching tag on obj and yields frames until none reports
	/// IsPlaying. The loop body always runs once, so even an empty list costs one frame.
	/// </summary>
	private IEnumerator QueueAnimSequenceInternal(GameObject obj, string tag, bool skippable)
	{
	    bool sequencesPlaying = true;
	    List<UIAnimSequence> sequences = UIAnimSequence.PlaySequence(obj, tag);
	    while (sequencesPlaying) // this is a bit iffy but required to get the sequence to finish
	    {
	        sequencesPlaying = false;
	        // The scan stops at the first playing sequence, since one is enough to wait another
	        // frame.
	        foreach (UIAnimSequence sequence in sequences) // checks if all sequences have finished else waits until done
	        {
                if (sequence.IsPlaying())
				{
				    sequencesPlaying = true;
					break;
				}
	        }

	        // if skippable finish sequence on click
	        if (skippable && UnityEngine.Input.GetMouseButtonDown(0))
	        {
	            // sequencesPlaying was already set before the skip, so the loop runs once more and
	            // rescans the sequences on the next frame.
	            foreach (UIAnimSequence sequence in sequences)
	            {
	                if (sequence.IsPlaying()) sequence.Skip(true);
	            }
	        }

	        yield return null;
	    }
	}

	public SequenceRunner(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Nothing queued runs until this starts the drain loop; the Coroutine handle is kept for
	/// Deactivate.
	/// </summary>
	public void Activate(IPangolinCoroutineRunner runner)
	{
		CoroutineRunner = runner;
		awaitSequencesRoutine = CoroutineRunner.StartProfiledCoroutine("AwaitSequences", AwaitSequences());
	}

	public void Deactivate()
	{
		// The as MonoBehaviour != null test uses Unity's null check, so a destroyed runner
		// component is not asked to stop the coroutine. Queued items stay in the list.
		if (CoroutineRunner != null && CoroutineRunner as MonoBehaviour != null && awaitSequencesRoutine != null)
			CoroutineRunner.StopCoroutine(awaitSequencesRoutine);
	}

	/// <summary>
	/// Each overload binds the delegate to the argument values given at queue time; the delegate
	/// itself is not called until the loop runs the item.
	/// </summary>
	private BaseSequenceData CreateSequenceData(Func<IEnumerator> sequence) => new SequenceData { Sequence = sequence };
	private BaseSequenceData CreateSequenceData<T1>(Func<T1, IEnumerator> sequence, T1 arg1) => new SequenceData<T1> { Sequence = sequence, Arg1 = arg1 };
	private BaseSequenceData CreateSequenceData<T1, T2>(Func<T1, T2, IEnumerator> sequence, T1 arg1, T2 arg2) => new SequenceData<T1, T2> { Sequence = sequence, Arg1 = arg1, Arg2 = arg2 };
	private BaseSequenceData CreateSequenceData<T1, T2, T3>(Func<T1, T2, T3, IEnumerator> sequence, T1 arg1, T2 arg2, T3 arg3) => new SequenceData<T1, T2, T3> { Sequence = sequence, Arg1 = arg1, Arg2 = arg2, Arg3 = arg3 };
	private BaseSequenceData CreateSequenceData<T1, T2, T3, T4>(Func<T1, T2, T3, T4, IEnumerator> sequence, T1 arg1, T2 arg2, T3 arg3, T4 arg4) => new SequenceData<T1, T2, T3, T4> { Sequence = sequence, Arg1 = arg1, Arg2 = arg2, Arg3 = arg3, Arg4 = arg4 };
	/// <summary>
	/// Every public queue overload ignores a null delegate and adds nothing.
	/// </summary>
	public void QueueJoin(Func<IEnumerator> sequence, float duration) { if (sequence != null) QueueJoin(CreateSequenceData(sequence), duration); }
    public void QueueJoin<T1>(Func<T1, IEnumerator> sequence, float duration, T1 arg1) { if (sequence != null) QueueJoin(CreateSequenceData(sequence, arg1), duration); } 
	public void QueueJoin<T1, T2>(Func<T1, T2, IEnumerator> sequence, float duration, T1 arg1, T2 arg2) { if (sequence != null) QueueJoin(CreateSequenceData(sequence, arg1, arg2), duration); } 
	public void QueueJoin<T1, T2, T3>(Func<T1, T2, T3, IEnumerator> sequence, float duration, T1 arg1, T2 arg2, T3 arg3) { if (sequence != null) QueueJoin(CreateSequenceData(sequence, arg1, arg2, arg3), duration); } 
	public void QueueJoin<T1, T2, T3, T4>(Func<T1, T2, T3, T4, IEnumerator> sequence, float duration, T1 arg1, T2 arg2, T3 arg3, T4 arg4) { if (sequence != null) QueueJoin(CreateSequenceData(sequence, arg1, arg2, arg3, arg4), duration); } 
	/// <summary>
	/// Adds to the back; the loop runs this item to its end before taking the next.
	/// </summary>
	public void QueueAppend(Func<IEnumerator> sequence) { if (sequence != null) QueueAppend(CreateSequenceData(sequence)); }
	public void QueueAppend<T1>(Func<T1, IEnumerator> sequence, T1 arg1) { if (sequence != null) QueueAppend(CreateSequenceData(sequence, arg1)); }
	public void QueueAppend<T1, T2>(Func<T1, T2, IEnumerator> sequence, T1 arg1, T2 arg2) { if (sequence != null) QueueAppend(CreateSequenceData(sequence, arg1, arg2)); }
	public void QueueAppend<T1, T2, T3>(Func<T1, T2, T3, IEnumerator> sequence, T1 arg1, T2 arg2, T3 arg3) { if (sequence != null) QueueAppend(CreateSequenceData(sequence, arg1, arg2, arg3)); }
	public void QueueAppend<T1, T2, T3, T4>(Func<T1, T2, T3, T4, IEnumerator> sequence, T1 arg1, T2 arg2, T3 arg3, T4 arg4) { if (sequence != null) QueueAppend(CreateSequenceData(sequence, arg1, arg2, arg3, arg4)); }
	/// <summary>
	/// Skips the add when an equal delegate is already waiting, whatever the arguments.
	/// </summary>
	public void QueueAppendOnce(Func<IEnumerator> sequence) { if (sequence != null) QueueAppendOnce(CreateSequenceData(sequence)); }
	public void QueueAppendOnce<T1>(Func<T1, IEnumerator> sequence, T1 arg1) { if (sequence != null) QueueAppendOnce(CreateSequenceData(sequence, arg1)); }
	public void QueueAppendOnce<T1, T2>(Func<T1, T2, IEnumerator> sequence, T1 arg1, T2 arg2) { if (sequence != null) QueueAppendOnce(CreateSequenceData(sequence, arg1, arg2)); }
	public void QueueAppendOnce<T1, T2, T3>(Func<T1, T2, T3, IEnumerator> sequence, T1 arg1, T2 arg2, T3 arg3) { if (sequence != null) QueueAppendOnce(CreateSequenceData(sequence, arg1, arg2, arg3)); }
	public void QueueAppendOnce<T1, T2, T3, T4>(Func<T1, T2, T3, T4, IEnumerator> sequence, T1 arg1, T2 arg2, T3 arg3, T4 arg4) { if (sequence != null) QueueAppendOnce(CreateSequenceData(sequence, arg1, arg2, arg3, arg4)); }
	/// <summary>
	/// Puts the item at the front, so it runs right after the item currently running, ahead of work
	/// queued earlier.
	/// </summary>
	public void InsertAppend(Func<IEnumerator> sequence) { if (sequence != null) InsertAppend(CreateSequenceData(sequence)); }
	public void InsertAppend<T1>(Func<T1, IEnumerator> sequence, T1 arg1) { if (sequence != null) InsertAppend(CreateSequenceData(sequence, arg1)); }
	public void InsertAppend<T1, T2>(Func<T1, T2, IEnumerator> sequence, T1 arg1, T2 arg2) { if (sequence != null) InsertAppend(CreateSequenceData(sequence, arg1, arg2)); }
	public void InsertAppend<T1, T2, T3>(Func<T1, T2, T3, IEnumerator> sequence, T1 arg1, T2 arg2, T3 arg3) { if (sequence != null) InsertAppend(CreateSequenceData(sequence, arg1, arg2, arg3)); }
	public void InsertAppend<T1, T2, T3, T4>(Func<T1, T2, T3, T4, IEnumerator> sequence, T1 arg1, T2 arg2, T3 arg3, T4 arg4) { if (sequence != null) InsertAppend(CreateSequenceData(sequence, arg1, arg2, arg3, arg4)); }
	/// <summary>
	/// A join item is started and left running; AwaitDuration is the gap in seconds before the loop
	/// takes the next item.
	/// </summary>
	private void QueueJoin(BaseSequenceData data, float duration)
	{
		data.AwaitType = BaseSequenceData.AwaitTypes.WaitForSeconds;
		data.AwaitDuration = duration;
		QueuedSequences.Add(data);
	}

	private void QueueAppendOnce(BaseSequenceData data)
	{
		// Delegate equality compares method and target, so two calls of the same instance method
		// with different arguments count as duplicates. The item now running was removed from the
		// list and does not block a new copy.
		foreach (BaseSequenceData queued in QueuedSequences)
			if (queued.Delegate == data.Delegate)
				return;
		data.AwaitType = BaseSequenceData.AwaitTypes.WaitForEnd;
		data.AwaitDuration = 0;
		QueuedSequences.Add(data);
	}

	private void QueueAppend(BaseSequenceData data)
	{
		data.AwaitType = BaseSequenceData.AwaitTypes.WaitForEnd;
		data.AwaitDuration = 0;
		QueuedSequences.Add(data);
	}

	private void InsertAppend(BaseSequenceData data)
	{
		data.AwaitType = BaseSequenceData.AwaitTypes.WaitForEnd;
		data.AwaitDuration = 0;
		QueuedSequences.Insert(0, data);
	}

	/// <summary>
	/// Shared list in which index 0 is the next item to run; the loop removes from the front.
	/// </summary>
	private readonly List<BaseSequenceData> QueuedSequences = new List<BaseSequenceData>();
	private readonly SALocker pauseLock = new SALocker();
	public SALocker.LockToken PauseLock() => pauseLock.Retain();
	/// <summary>
	/// Drops only waiting items; an item already running, or a join coroutine already started,
	/// carries on.
	/// </summary>
	public void Clear()
	{
		QueuedSequences.Clear();
	}
	/// <summary>
	/// The outer loop never ends on its own; only stopping the coroutine through Deactivate ends
	/// it.
	/// </summary>
	private IEnumerator AwaitSequences()
	{
		while (true)
		{
			while (IsEffectivelyPaused())
				yield return null;

			while (QueuedSequences.Count > 0)
			{
				// The item is removed before it runs, so anything it queues lands behind it, and
				// its InsertAppend calls run next.
				BaseSequenceData sequenceData = QueuedSequences[0];
				QueuedSequences.RemoveAt(0);
				IsPlayingSequence = true;

				sequenceData.LogInfo(name, "Starting sequence");
				if (sequenceData.AwaitType == BaseSequenceData.AwaitTypes.WaitForEnd)
				{
					IEnumerator invoke = sequenceData.Invoke();
					// Stepping the enumerator by hand, instead of yielding it whole, lets the
					// pause check run between steps. Each yielded value, such as a WaitForSeconds
					// or a nested IEnumerator, is still handed to Unity.
					while (invoke.MoveNext())
					{
						yield return invoke.Current;
						while (IsEffectivelyPaused())
							yield return null;
					}
				}
				else
				{
					// Join items run as their own coroutine outside this loop, so a later pause
					// does not stop them. With an AwaitDuration of zero or less, the next item is
					// taken in the same frame.
					CoroutineRunner.StartProfiledCoroutine("RunSequence", sequenceData.Invoke());
					if (sequenceData.AwaitDuration > 0)
						yield return new WaitForSeconds(sequenceData.AwaitDuration);
				}
			}

			// Reached once the list is empty; the one-frame yield keeps the idle loop from
			// spinning within a frame.
			IsPlayingSequence = false;
			yield return null;
		}
	}

	/// <summary>
	/// Paused while the lock is held, or while App.Instance is a non-null reference that either
	/// compares equal to null through its == operator or reports IsOfflineBlocked. A plain null
	/// reference never pauses.
	/// </summary>
	private bool IsEffectivelyPaused()
	{
		return (IsPaused || (!ReferenceEquals(App.Instance, null) && (App.Instance == null || App.Instance.IsOfflineBlocked())));
	}

	/// <summary>
	/// Zero-argument wrapper, which writes nothing between the parentheses in log lines.
	/// </summary>
	public class SequenceData : BaseSequenceData
	{
		public Func<IEnumerator> Sequence;

		public override Delegate Delegate => Sequence;
		public override IEnumerator Invoke() => Sequence();
		protected override void WriteArgs(CharArray log)
		{
		}
	}

	public class SequenceData<T1> : BaseSequenceData
	{
		public Func<T1, IEnumerator> Sequence;
		public T1 Arg1;

		public override Delegate Delegate => Sequence;
		public override IEnumerator Invoke() => Sequence(Arg1);
		protected override void WriteArgs(CharArray log)
		{
			log.Write(Arg1);
		}
	}

	public class SequenceData<T1, T2> : BaseSequenceData
	{
		public Func<T1, T2, IEnumerator> Sequence;
		public T1 Arg1;
		public T2 Arg2;

		public override Delegate Delegate => Sequence;
		public override IEnumerator Invoke() => Sequence(Arg1, Arg2);
		protected override void WriteArgs(CharArray log)
		{
			log.Write(Arg1)
				.Write(',')
				.Write(Arg2);
		}
	}

	public class SequenceData<T1, T2, T3> : BaseSequenceData
	{
		public Func<T1, T2, T3, IEnumerator> Sequence;
		public T1 Arg1;
		public T2 Arg2;
		public T3 Arg3;

		public override Delegate Delegate => Sequence;
		public override IEnumerator Invoke() => Sequence(Arg1, Arg2, Arg3);
		protected override void WriteArgs(CharArray log)
		{
			log.Write(Arg1)
				.Write(',')
				.Write(Arg2)
				.Write(',')
				.Write(Arg3);
		}
	}

	public class SequenceData<T1, T2, T3, T4> : BaseSequenceData
	{
		public Func<T1, T2, T3, T4, IEnumerator> Sequence;
		public T1 Arg1;
		public T2 Arg2;
		public T3 Arg3;
		public T4 Arg4;

		public override Delegate Delegate => Sequence;
		public override IEnumerator Invoke() => Sequence(Arg1, Arg2, Arg3, Arg4);
		protected override void WriteArgs(CharArray log)
		{
			log.Write(Arg1)
				.Write(',')
				.Write(Arg2)
				.Write(',')
				.Write(Arg3)
				.Write(',')
				.Write(Arg4);
		}
	}

	/// <summary>
	/// The drain loop reads AwaitType and AwaitDuration, Invoke creates the coroutine, and Delegate
	/// serves both duplicate checks and log naming.
	/// </summary>
	public abstract class BaseSequenceData
	{
		public enum AwaitTypes
		{
			WaitForEnd,
			WaitForSeconds,
		}
		public AwaitTypes AwaitType;
		public float AwaitDuration;
		
		public abstract IEnumerator Invoke();
		public abstract Delegate Delegate { get; }
	    /// <summary>
	    /// With Conditional("DEBUG"), calls are removed, argument evaluation included, when the
	    /// DEBUG symbol is not defined.
	    /// </summary>
	    [Conditional("DEBUG")]
	    public void LogDebug(String runnerName, String status, String addendum = null)
		{
			CharArray log = Logger.Start();
			WriteLog(log, runnerName, status, addendum);
			Logger.Debug(log, "SequenceRunner");
		}
		public void LogInfo(String runnerName, String status, String addendum = null)
		{
			CharArray log = Logger.Start();
			WriteLog(log, runnerName, status, addendum);
			Logger.Info(log, "SequenceRunner");
		}

		/// <summary>
		/// For example, runner "Main" starting a zero-argument item bound to Foo.Bar logs "Main
		/// Starting sequence Foo.Bar()".
		/// </summary>
		private void WriteLog(CharArray log, String runnerName, string status, string addendum)
		{
			log.Write(runnerName)
				.Write(' ')
				.Write(status)
				.Write(' ');

			// For a method without a declaring type, only the method name is written.
			if (Delegate.Method.DeclaringType != null)
			{
				log.Write(Delegate.Method.DeclaringType.FullName);
				log.Write('.');
			}

			log.Write(Delegate.Method.Name);
			log.Write('(');

			WriteArgs(log);
			log.Write(')');
			if (addendum != null)
				log.Write(' ').Write(addendum);
		}

		protected abstract void WriteArgs(CharArray log);
	}

    private Coroutine awaitSequencesRoutine;
    private string name;
}
