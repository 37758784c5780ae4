using System;
using UnityEngine;

/// <summary>
/// Drives the player's vehicle from the player's input.
/// </summary>
public class PlayerVehicleController : IVehicleController
{
	private readonly IInputController inputController;

	public PlayerVehicleController(IInputController inputController)
	{
		this.inputController = inputController;
	}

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
}
