using System;
using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// A prefab that lists what a pool should hold before the race starts.
/// </summary>
public class PoolPrewarmer : MonoBehaviour
{
	public void Prewarm(GameObjectPool pool)
	{
		throw new NotImplementedException();
	}
}
