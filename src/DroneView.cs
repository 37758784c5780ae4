using System;
using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of a drone that flies with the player's vehicle.
/// </summary>
public class DroneView : MonoBehaviour
{
	public DroneModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static DroneView MakeView(DroneModel model, Transform parent, GameObjectPool pool)
	{
		throw new NotImplementedException();
	}

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Removes the drone's view (drones are not handed back to the pool).
	/// </summary>
	public void Destroy()
	{
		throw new NotImplementedException();
	}
}
