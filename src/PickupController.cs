using UnityEngine;

/// <summary>
/// Moves a pickup down the road and hands it to the vehicle that touches it. Pooled by the session.
/// </summary>
public class PickupController : IPickupController, IPoolableModel
{
	private GameSessionModel gameSession;
	private PickupModel pickup;

	public void Init(GameSessionModel gameSession, PickupModel pickup)
	{
		this.gameSession = gameSession;
		this.pickup = pickup;
	}

	public void CollisionEventFromView(VehicleModel otherEntity, Vector3 point)
	{
		gameSession.CollisionPickupHitsVehicle(pickup, otherEntity, point);
	}

	public void HandleCollision(ICollidable other)
	{
		pickup.OnCollision(other);
	}

	public uint InstanceId { get; set; }

	public void Tick(float deltaTime)
	{
		if (pickup.IsCollected)
		{
			return;
		}

		pickup.Runner.Distance -= gameSession.WorldBuilderStrategy.GetEnvironmentSpeed() * deltaTime;

		var vehicle = gameSession.ActiveVehicle;
		if (vehicle != null && vehicle.Health.IsAlive && WorldBuilderStrategy.Touches(pickup.Runner, vehicle.Runner))
		{
			CollisionEventFromView(vehicle, new Vector3(pickup.Runner.Position, pickup.Runner.Distance, 0f));
		}
	}

	/// <summary>
	/// A collected pickup, or one left behind, is removed.
	/// </summary>
	public bool TryDestroy(float deltaTime)
	{
		if (pickup.IsCollected || pickup.Runner.Distance < -WorldBuilderStrategy.OffRoadMargin)
		{
			gameSession.DestroyPickupModel(pickup, true);
			return true;
		}
		return false;
	}

	public void CleanUp()
	{
		gameSession = null;
		pickup = null;
	}

	public void PoolReset()
	{
		CleanUp();
	}
}
