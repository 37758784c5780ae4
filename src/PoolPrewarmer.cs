using System.Collections.Generic;
using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// A prefab that lists what a pool should hold before the race starts.
/// </summary>
public class PoolPrewarmer : MonoBehaviour
{
	[System.Serializable]
	public class Entry
	{
		public GameObject Prefab;
		public int Count;
	}

	public List<Entry> Entries = new List<Entry>();

	public void Prewarm(GameObjectPool pool)
	{
		foreach (Entry entry in this.Entries)
		{
			pool.PrePool(entry.Prefab, entry.Count);
		}
	}
}
