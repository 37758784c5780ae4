// Stand-in for the maker's shared GameObject pool (com.torvinex.utils): a component told when its
// pooled object is handed out and when it is put back.
using UnityEngine;

namespace com.torvinex.utils
{
	public interface IPoolableGameObject
	{
		/// <summary>The object was taken from the pool (or made for it) and is active.</summary>
		void OnPoolAwake();

		/// <summary>The object is going back to the pool and is about to be deactivated.</summary>
		void OnPoolSleep();

		GameObject gameObject { get; }
	}
}
