// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): the base of the game's scripts,
// which run coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine as a coroutine of this behaviour, stepping it once a frame.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			throw new NotImplementedException();
		}

		public void StopCoroutine(Coroutine routine)
		{
			throw new NotImplementedException();
		}

		public void StopAllCoroutines()
		{
			throw new NotImplementedException();
		}
	}
}
