// Stand-in for the maker's shared GameObject pool (com.torvinex.utils): Release as an extension
// of GameObject.
using UnityEngine;

namespace com.torvinex.utils
{
	public static class GameObjectPoolExtensions
	{
		/// <summary>GameObjectPool.Release(gameObject).</summary>
		public static void Release(this GameObject gameObject)
		{
			GameObjectPool.Release(gameObject);
		}
	}
}
