using System;
using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of a piece of road (or a road overlay).
/// </summary>
public class RoadChunkView : MonoBehaviour
{
	public RoadChunkModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static RoadChunkView MakeView(RoadChunkModel model, Transform parent, GameObjectPool pool)
	{
		throw new NotImplementedException();
	}

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}
}
