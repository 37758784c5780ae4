using System;
using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The warning shown ahead of an incoming obstacle, made only for obstacles that have one.
/// </summary>
public class ForeshadowView : MonoBehaviour
{
	public ObstacleModel Model { get; private set; }

	/// <summary>
	/// Takes a foreshadow view for the obstacle from the pool under parent; null when the obstacle
	/// has no foreshadow.
	/// </summary>
	public static ForeshadowView MakeView(ObstacleModel model, Transform parent, GameObjectPool pool)
	{
		throw new NotImplementedException();
	}

	protected virtual void Start()
	{
	}

	public virtual void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Shows the sprite of the obstacle that is coming.
	/// </summary>
	protected void UpdateSprite()
	{
		throw new NotImplementedException();
	}
}
