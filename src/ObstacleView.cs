using System;
using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of an obstacle.
/// </summary>
public class ObstacleView : MonoBehaviour
{
	public ObstacleModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static ObstacleView MakeView(ObstacleModel model, Transform parent, GameObjectPool pool)
	{
		throw new NotImplementedException();
	}

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Plays the obstacle's explosion where it is.
	/// </summary>
	public void Explode()
	{
		throw new NotImplementedException();
	}
}
