using System;
using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of a pickup (the boosted look when the session boosts it).
/// </summary>
public class PickupView : MonoBehaviour
{
	public PickupModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static PickupView MakeView(PickupModel model, Transform parent, GameObjectPool pool, GameSessionModel gameSession)
	{
		throw new NotImplementedException();
	}

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}
}
