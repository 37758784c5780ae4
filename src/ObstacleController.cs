using UnityEngine;

/// <summary>
/// Moves an obstacle down the road and handles what hits it. Pooled by the session.
/// </summary>
public class ObstacleController : IObstacleController, IPoolableModel
{
	private GameSessionModel gameSession;
	private ObstacleModel obstacle;

	public void Init(GameSessionModel gameSession, ObstacleModel obstacle)
	{
		this.gameSession = gameSession;
		this.obstacle = obstacle;
		obstacle.ForeshadowRunner.Position = obstacle.Runner.Position;
		obstacle.ForeshadowRunner.Distance = WorldBuilderStrategy.RoadLength;
	}

	public void CollisionEventFromView(VehicleModel otherVehicle, Vector3 point)
	{
		gameSession.CollisionObstacleHitsVehicle(obstacle, otherVehicle, point);
	}

	/// <summary>
	/// A shot destroys the obstacle.
	/// </summary>
	public void HandleCollision(ICollidable other)
	{
		if (other is ProjectileModel)
		{
			obstacle.Health.Kill(other.GetDamageSource(), false);
		}
	}

	public uint InstanceId { get; set; }

	public void Tick(float deltaTime)
	{
		if (!obstacle.Health.IsAlive)
		{
			return;
		}

		obstacle.Runner.Distance -= gameSession.WorldBuilderStrategy.GetEnvironmentSpeed() * deltaTime;
		obstacle.ForeshadowRunner.Position = obstacle.Runner.Position;

		var vehicle = gameSession.ActiveVehicle;
		if (vehicle != null && vehicle.Health.IsAlive && WorldBuilderStrategy.Touches(obstacle.Runner, vehicle.Runner))
		{
			CollisionEventFromView(vehicle, new Vector3(obstacle.Runner.Position, obstacle.Runner.Distance, 0f));
		}
	}

	/// <summary>
	/// A destroyed obstacle, or one left behind, is removed.
	/// </summary>
	public bool TryDestroy(float deltaTime)
	{
		if (!obstacle.Health.IsAlive || obstacle.Runner.Distance < -WorldBuilderStrategy.OffRoadMargin)
		{
			gameSession.DestroyObstacleModel(obstacle);
			return true;
		}
		return false;
	}

	public void CleanUp()
	{
		gameSession = null;
		obstacle = null;
	}

	public void PoolReset()
	{
		CleanUp();
	}
}
