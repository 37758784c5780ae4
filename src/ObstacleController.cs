using System;
using UnityEngine;

/// <summary>
/// Moves an obstacle down the road and handles what hits it. Pooled by the session.
/// </summary>
public class ObstacleController : IObstacleController, IPoolableModel
{
	public void Init(GameSessionModel gameSession, ObstacleModel obstacle)
	{
		throw new NotImplementedException();
	}

	public void CollisionEventFromView(VehicleModel otherVehicle, Vector3 point)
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
