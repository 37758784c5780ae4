using com.torvinex.pangolin.model;
using UnityEngine;

/// <summary>
/// Spawns the enemy vehicles of a race from the active zone's fauna, at the far end of the road
/// in a random lane, every few seconds.
/// </summary>
public class AIVehicleSpawnStrategy : IAIVehicleSpawnStrategy
{
	private GameSessionModel gameSession;
	private IPangolinCoroutineRunner coroutineRunner;
	private float timeToSpawn;

	public void Init(GameSessionModel gameSession, IPangolinCoroutineRunner coroutineRunner)
	{
		this.gameSession = gameSession;
		this.coroutineRunner = coroutineRunner;
		timeToSpawn = NextInterval();
	}

	private float NextInterval()
	{
		var fauna = gameSession.ActiveZoneFauna;
		return Random.Range(fauna.MinVehicleSpawnInterval, fauna.MaxVehicleSpawnInterval);
	}

	public void Tick(float deltaTime)
	{
		if (gameSession.State != GameSessionModel.GameState.Playing || gameSession.BossVehicle != null)
		{
			return;
		}

		timeToSpawn -= deltaTime;
		if (timeToSpawn > 0f)
		{
			return;
		}
		timeToSpawn = NextInterval();

		var enemies = gameSession.ActiveZoneFauna.Enemies;
		if (enemies == null || enemies.Length == 0)
		{
			return;
		}
		var template = enemies[Random.Range(0, enemies.Length)];
		int lane = Random.Range(-2, 3);

		var model = gameSession.CreateVehicleModel(false, false, new VehicleProfileTO { Template = template.id });
		model.Team = Teams.Enemy;
		model.Runner.Distance = WorldBuilderStrategy.RoadLength;
		model.Runner.Position = lane * WorldBuilderStrategy.LaneWidth;

		int health = Mathf.Max(1, Mathf.RoundToInt(template.health * gameSession.EnemyPowerMultiplier));
		model.Health.MaxHealth = health;
		model.Health.CurrentHealth = health;
	}
}
