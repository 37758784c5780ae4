// Stand-in for the maker's shared GameObject pool (com.torvinex.utils): keeps deactivated copies
// of prefabs and hands them out again instead of making new ones.
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.utils
{
	public class GameObjectPool : MonoBehaviour
	{
		/// <summary>Whether released objects are moved under SleptContainer (true by default).</summary>
		public bool ReparentInPool = true;

		readonly Dictionary<GameObject, Stack<PooledGameObject>> sleeping = new Dictionary<GameObject, Stack<PooledGameObject>>();
		GameObject sleptContainer;

		/// <summary>The inactive child of the pool that sleeping objects are kept under.</summary>
		public GameObject SleptContainer
		{
			get
			{
				if (this.sleptContainer == null)
				{
					this.sleptContainer = new GameObject("Slept");
					this.sleptContainer.transform.SetParent(this.transform, false);
					this.sleptContainer.SetActive(false);
				}
				return this.sleptContainer;
			}
		}

		/// <summary>Makes sleeping copies of the prefab until at least count of them wait in the pool.</summary>
		public void PrePool(GameObject prefab, int count)
		{
			if (prefab == null)
			{
				return;
			}
			Stack<PooledGameObject> stack = SleepingOf(prefab);
			while (stack.Count < count)
			{
				PooledGameObject pooled = Make(prefab, this.SleptContainer.transform, false);
				pooled.gameObject.SetActive(false);
				pooled.Sleeping = true;
				stack.Push(pooled);
			}
		}

		/// <summary>An active copy of the prefab: a sleeping one if there is one, else a new one.
		/// Null only when there is no prefab.</summary>
		public GameObject TryGet(GameObject prefab)
		{
			PooledGameObject pooled = Take(prefab, null, false);
			return pooled == null ? null : pooled.gameObject;
		}

		/// <summary>As TryGet, for the prefab's component: the copy's component of type T, put under
		/// the parent (keeping its world position if worldPositionStays).</summary>
		public T TryGetC<T>(T prefab, Transform parent, bool worldPositionStays = false) where T : Component
		{
			if (prefab == null)
			{
				return null;
			}
			PooledGameObject pooled = Take(prefab.gameObject, parent, worldPositionStays);
			return pooled.GetComponent<T>();
		}

		/// <summary>Puts a pooled object back into its pool; an object that no pool made is destroyed.</summary>
		public static void Release(GameObject gameObject)
		{
			if (gameObject == null)
			{
				return;
			}
			PooledGameObject pooled = gameObject.GetComponent<PooledGameObject>();
			if (pooled == null)
			{
				Destroy(gameObject);
				return;
			}
			pooled.Release();
		}

		public static void Release(Component component)
		{
			if (component == null)
			{
				return;
			}
			Release(component.gameObject);
		}

		Stack<PooledGameObject> SleepingOf(GameObject prefab)
		{
			Stack<PooledGameObject> stack;
			if (!this.sleeping.TryGetValue(prefab, out stack))
			{
				stack = new Stack<PooledGameObject>();
				this.sleeping[prefab] = stack;
			}
			return stack;
		}

		PooledGameObject Make(GameObject prefab, Transform parent, bool worldPositionStays)
		{
			GameObject copy = parent == null ? Instantiate(prefab) : Instantiate(prefab, parent, worldPositionStays);
			PooledGameObject pooled = copy.AddMissingComponent<PooledGameObject>();
			pooled.Pool = this;
			pooled.Prefab = prefab;
			pooled.Sleeping = false;
			return pooled;
		}

		PooledGameObject Take(GameObject prefab, Transform parent, bool worldPositionStays)
		{
			if (prefab == null)
			{
				return null;
			}
			Stack<PooledGameObject> stack = SleepingOf(prefab);
			PooledGameObject pooled = null;
			while (stack.Count > 0 && pooled == null)
			{
				// A sleeping copy may have been destroyed with its parent meanwhile.
				pooled = stack.Pop();
			}
			if (pooled == null)
			{
				pooled = Make(prefab, parent, worldPositionStays);
			}
			else if (parent != null)
			{
				pooled.transform.SetParent(parent, worldPositionStays);
			}
			else if (pooled.transform.parent == this.SleptContainer.transform)
			{
				pooled.transform.SetParent(this.transform, false);
			}
			pooled.Sleeping = false;
			pooled.gameObject.SetActive(true);
			foreach (IPoolableGameObject poolable in PoolablesOf(pooled.gameObject))
			{
				poolable.OnPoolAwake();
			}
			return pooled;
		}

		internal void PutToSleep(PooledGameObject pooled)
		{
			foreach (IPoolableGameObject poolable in PoolablesOf(pooled.gameObject))
			{
				poolable.OnPoolSleep();
			}
			pooled.gameObject.SetActive(false);
			if (this.ReparentInPool)
			{
				pooled.transform.SetParent(this.SleptContainer.transform, false);
			}
			pooled.Sleeping = true;
			SleepingOf(pooled.Prefab).Push(pooled);
		}

		static List<IPoolableGameObject> PoolablesOf(GameObject gameObject)
		{
			var found = new List<IPoolableGameObject>();
			foreach (IPoolableGameObject poolable in gameObject.GetComponentsInChildren<IPoolableGameObject>(true))
			{
				if (poolable.gameObject == gameObject)
				{
					found.Add(poolable);
				}
			}
			return found;
		}
	}
}
