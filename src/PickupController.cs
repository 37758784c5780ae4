using System;
using UnityEngine;

/// <summary>
/// Moves a pickup down the road and hands it to the vehicle that touches it. Pooled by the session.
/// </summary>
public class PickupController : IPickupController, IPoolableModel
{
	public void Init(GameSessionModel gameSession, PickupModel pickup)
	{
		throw new NotImplementedException();
	}

	public void CollisionEventFromView(VehicleModel otherEntity, Vector3 point)
	{
		throw new NotImplementedException();
	}

	public void HandleCollision(ICollidable other)
	{
		throw new NotImplementedException();
	}

	public uint InstanceId { get; set; }

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}

	public bool TryDestroy(float deltaTime)
	{
		throw new NotImplementedException();
	}

	public void CleanUp()
	{
		throw new NotImplementedException();
	}

	public void PoolReset()
	{
		throw new NotImplementedException();
	}
}
