using System;
using UnityEngine;

/// <summary>
/// Drives an enemy vehicle in a race. Pooled by the session.
/// </summary>
public class AIVehicleController : IVehicleController, IPoolableModel
{
	public void Init(GameSessionModel gameSession, VehicleModel vehicle)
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

	public void HandleDodge(IDodgeable other, Vector3 position)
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
