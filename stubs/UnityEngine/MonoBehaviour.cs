// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): the base of the game's scripts,
// which get the engine's messages (see EngineRuntime) and run coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized]
		internal bool awoken;
		internal bool awakening;

		[NonSerialized]
		internal bool enableSent;

		[NonSerialized]
		internal bool started;

		/// <summary>Runs the routine as a coroutine of this behaviour: at once to its first wait,
		/// then on from each frame's coroutine step. On an inactive object (or a prefab, outside
		/// the scene) it does not start.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("StartCoroutine was given no routine.");
			}
			if (destroyed || gameObject == null || !gameObject.inScene || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			EngineRuntime.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.owner, this))
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine coroutine in EngineRuntime.coroutines)
			{
				if (ReferenceEquals(coroutine.owner, this) && ReferenceEquals(coroutine.routine, routine))
				{
					coroutine.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			EngineRuntime.StopCoroutines(this);
		}
	}
}
