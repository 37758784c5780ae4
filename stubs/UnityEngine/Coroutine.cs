// Stand-in for the Unity engine's Coroutine (UnityEngine): a running coroutine of a MonoBehaviour,
// stepped by the frame loop after Update. It waits a frame on `yield return null` or an unknown
// value, the scaled seconds of a WaitForSeconds, the end of a yielded Coroutine, and runs a
// yielded IEnumerator (a CustomYieldInstruction too) as a nested routine to its end. What a step
// throws is logged and ends the coroutine, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
		internal bool finished;
		int resumeFrame;
		float resumeTime;
		Coroutine awaited;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			this.routines.Push(routine);
		}

		/// <summary>Not finished, and its wait is over.</summary>
		internal bool IsReady
		{
			get
			{
				if (finished || Time.frameCount < resumeFrame || Time.time < resumeTime)
				{
					return false;
				}
				return awaited == null || awaited.finished;
			}
		}

		internal void Stop()
		{
			finished = true;
			routines.Clear();
		}

		/// <summary>Runs the routine on to its next wait.</summary>
		internal void Step()
		{
			awaited = null;
			resumeTime = 0f;
			while (!finished)
			{
				IEnumerator current = routines.Peek();
				bool more;
				try
				{
					more = current.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (finished)
				{
					return;
				}
				if (!more)
				{
					routines.Pop();
					if (routines.Count == 0)
					{
						Stop();
						return;
					}
					continue;
				}
				object yielded = current.Current;
				IEnumerator nested = yielded as IEnumerator;
				if (nested != null)
				{
					routines.Push(nested);
					continue;
				}
				Coroutine other = yielded as Coroutine;
				if (other != null)
				{
					if (other.finished)
					{
						continue;
					}
					awaited = other;
					resumeFrame = Time.frameCount;
					return;
				}
				WaitForSeconds wait = yielded as WaitForSeconds;
				if (wait != null)
				{
					resumeTime = Time.time + wait.seconds;
				}
				resumeFrame = Time.frameCount + 1;
				return;
			}
		}
	}
}
