// Stand-in for the Unity engine's UnityEvent (UnityEngine.Events): the persistent calls the asset
// keeps (see PersistentCall), then the callbacks added at run time, which Invoke calls in the
// order they were added. A copy made by Instantiate keeps the persistent calls (their targets
// the copies) but not the run-time callbacks, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> listeners;

		internal List<PersistentCall> m_PersistentCalls;

		List<UnityAction> Listeners
		{
			get { return this.listeners ?? (this.listeners = new List<UnityAction>()); }
		}

		public void AddListener(UnityAction call)
		{
			this.Listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			this.Listeners.Remove(call);
		}

		/// <summary>Removes every callback added at run time; the persistent calls stay.</summary>
		public void RemoveAllListeners()
		{
			this.Listeners.Clear();
		}

		public void Invoke()
		{
			if (this.m_PersistentCalls != null)
			{
				foreach (PersistentCall call in this.m_PersistentCalls.ToArray())
				{
					call.Invoke();
				}
			}
			foreach (UnityAction call in this.Listeners.ToArray())
			{
				call();
			}
		}
	}
}
