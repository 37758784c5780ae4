using UnityEngine;

/// <summary>
/// Moves a shot along its direction until it hits or leaves the road. Pooled by the session.
/// </summary>
public class ProjectileController : IController, IPoolableModel
{
	/// <summary>
	/// Road units a second a shot flies.
	/// </summary>
	public const float Speed = 1600f;

	private IInputController inputController;
	private GameSessionModel gameSession;
	private ProjectileModel projectile;

	/// <summary>
	/// Takes the player's input controller; the session calls it before Init.
	/// </summary>
	public void InitModel(IInputController inputController)
	{
		this.inputController = inputController;
	}

	public void Init(GameSessionModel gameSession, ProjectileModel projectile)
	{
		this.gameSession = gameSession;
		this.projectile = projectile;
	}

	public uint InstanceId { get; set; }

	public void Tick(float deltaTime)
	{
		if (projectile.HasHit)
		{
			return;
		}

		var runner = projectile.Runner;
		runner.Position += projectile.Direction.x * Speed * deltaTime;
		runner.Distance += projectile.Direction.y * Speed * deltaTime;
		var point = new Vector3(runner.Position, runner.Distance, 0f);

		var vehicles = gameSession.Vehicles;
		for (int i = 0; i < vehicles.Count; i++)
		{
			var vehicle = vehicles[i];
			if (vehicle.Team != projectile.Team && vehicle.Health.IsAlive && WorldBuilderStrategy.Touches(runner, vehicle.Runner))
			{
				gameSession.CollisionBulletHitsVehicle(projectile, vehicle, point);
				return;
			}
		}

		var obstacles = gameSession.Obstacles;
		for (int i = 0; i < obstacles.Count; i++)
		{
			var obstacle = obstacles[i];
			if (obstacle.Team != projectile.Team && obstacle.Health.IsAlive && WorldBuilderStrategy.Touches(runner, obstacle.Runner))
			{
				projectile.OnCollision(obstacle);
				obstacle.OnCollision(projectile);
				return;
			}
		}
	}

	/// <summary>
	/// A shot that hit, or left the road, is removed.
	/// </summary>
	public bool TryDestroy(float deltaTime)
	{
		var runner = projectile.Runner;
		if (projectile.HasHit
			|| runner.Distance < -WorldBuilderStrategy.OffRoadMargin
			|| runner.Distance > WorldBuilderStrategy.RoadLength + WorldBuilderStrategy.OffRoadMargin
			|| Mathf.Abs(runner.Position) > WorldBuilderStrategy.RoadHalfWidth + WorldBuilderStrategy.OffRoadMargin)
		{
			gameSession.DestroyProjectileModel(projectile, true);
			return true;
		}
		return false;
	}

	public void CleanUp()
	{
		gameSession = null;
		projectile = null;
	}

	public void PoolReset()
	{
		CleanUp();
		inputController = null;
	}
}
