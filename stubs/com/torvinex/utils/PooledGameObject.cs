// Stand-in for the maker's shared GameObject pool (com.torvinex.utils): the handle on an object
// that a GameObjectPool made; Release puts the object back into its pool.
using UnityEngine;

namespace com.torvinex.utils
{
	public class PooledGameObject : MonoBehaviour
	{
		internal GameObjectPool Pool;
		internal GameObject Prefab;
		internal bool Sleeping;

		/// <summary>Puts the object back into its pool; if the pool is gone, destroys it.</summary>
		public void Release()
		{
			if (this.Sleeping)
			{
				return;
			}
			if (this.Pool == null)
			{
				Destroy(this.gameObject);
				return;
			}
			this.Pool.PutToSleep(this);
		}
	}
}
