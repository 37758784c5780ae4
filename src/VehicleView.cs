using System;
using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of a vehicle: follows its model, shows its skin, armour and damage.
/// </summary>
public class VehicleView : MonoBehaviour
{
	public VehicleModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static VehicleView MakeView(VehicleModel model, Transform parent, GameObjectPool pool)
	{
		throw new NotImplementedException();
	}

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Plays the vehicle's explosion where it is.
	/// </summary>
	public void Explode()
	{
		throw new NotImplementedException();
	}
}
