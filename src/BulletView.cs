using System;
using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of a projectile.
/// </summary>
public class BulletView : MonoBehaviour
{
	public ProjectileModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static BulletView MakeView(ProjectileModel model, Transform parent, GameObjectPool pool)
	{
		throw new NotImplementedException();
	}

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}
}
