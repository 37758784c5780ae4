/*
 * Counts down two separate random timers on each tick while the session is playing. When a timer
 * runs out it is rerolled, and the session creates a pickup or an obstacle, which is placed at the
 * road's far end. Pickups are drawn only from config entries that pass the session's restriction
 * check.
 */
using UnityEngine;

/// <summary>
/// Spawns the pickups and obstacles along the road, at its far end in a random lane.
/// </summary>
public class PickupSpawnerStrategy : IPickupSpawnerStrategy
{
	public const float MinPickupInterval = 1f;
	public const float MaxPickupInterval = 3f;
	public const float MinObstacleInterval = 6f;
	public const float MaxObstacleInterval = 10f;

	private GameSessionModel gameSession;
	private float timeToPickup;
	private float timeToObstacle;

	public void Init(GameSessionModel gameSession)
	{
		this.gameSession = gameSession;
		// Float Random.Range includes both ends, so the first pickup comes 1 to 3 seconds after
		// Init.
		timeToPickup = Random.Range(MinPickupInterval, MaxPickupInterval);
		timeToObstacle = Random.Range(MinObstacleInterval, MaxObstacleInterval);
	}

	public void Tick(float deltaTime)
	{
		if (gameSession.State != GameSessionModel.GameState.Playing)
		{
			return;
		}

		var data = GameConfigHandler.Instance.Data;

		timeToPickup -= deltaTime;
		if (timeToPickup <= 0f)
		{
			timeToPickup = Random.Range(MinPickupInterval, MaxPickupInterval);
			var pickups = System.Array.FindAll(data.PickupDatabase, gameSession.CheckPickupRestriction);
			if (pickups.Length > 0)
			{
				var pickup = gameSession.CreatePickupModel(pickups[Random.Range(0, pickups.Length)]);
				Place(pickup.Runner);
			}
		}

		timeToObstacle -= deltaTime;
		// While the session is spawning or pending, this timer keeps falling below zero, so an
		// obstacle spawns on the first tick after that ends.
		if (timeToObstacle <= 0f && !gameSession.IsSpawningOrPending)
		{
			timeToObstacle = Random.Range(MinObstacleInterval, MaxObstacleInterval);
			var obstacles = data.ObstacleDatabase;
			if (obstacles != null && obstacles.Length > 0)
			{
				var obstacle = gameSession.CreateObstacleModel(obstacles[Random.Range(0, obstacles.Length)]);
				Place(obstacle.Runner);
				obstacle.ForeshadowRunner.Position = obstacle.Runner.Position;
			}
		}
	}

	private static void Place(RoadRunner runner)
	{
		runner.Distance = WorldBuilderStrategy.RoadLength;
		// Integer Random.Range excludes its max, so this picks one of five lanes from -2 to 2
		// around the centre, e.g. -2 gives -2 × LaneWidth.
		runner.Position = Random.Range(-2, 3) * WorldBuilderStrategy.LaneWidth;
	}
}
