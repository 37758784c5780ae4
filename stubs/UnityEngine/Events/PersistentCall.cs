// Stand-in for the Unity engine's PersistentCall (UnityEngine.Events): a call a UnityEvent keeps
// in the asset (set up in the editor): a method of a component on a GameObject of the prefab,
// public and without parameters here. In a prefab's JSON: { "target": name of the GameObject,
// "component": its component's type name, "method": the method's name }.
using System;
using System.Reflection;

namespace UnityEngine.Events
{
	[Serializable]
	internal class PersistentCall
	{
		public GameObject target;
		public string component;
		public string method;

		/// <summary>Calls the method on the target's component; a call whose target is gone
		/// does nothing, as in the engine.</summary>
		internal void Invoke()
		{
			if (this.target == null)
			{
				return;
			}
			foreach (Component candidate in this.target.Components.ToArray())
			{
				Type type = candidate.GetType();
				if (type.Name != this.component && type.FullName != this.component)
				{
					continue;
				}
				MethodInfo found = type.GetMethod(this.method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
				if (found == null)
				{
					Debug.LogError("Persistent call: " + type.Name + " has no public method " + this.method + "()");
					return;
				}
				try
				{
					found.Invoke(candidate, null);
				}
				catch (TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
				}
				return;
			}
			Debug.LogError("Persistent call: no " + this.component + " on " + this.target.name);
		}
	}
}
