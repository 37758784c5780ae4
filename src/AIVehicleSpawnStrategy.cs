using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;

/// <summary>
/// Spawns the enemy vehicles of a race from the active zone's fauna, at the far end of the road
/// in a random lane, every few seconds; and the league room's boss once the player's score passes
/// the boss rival's.
/// </summary>
public class AIVehicleSpawnStrategy : IAIVehicleSpawnStrategy
{
	/// <summary>
	/// How far ahead of the player the boss drives once it has come in.
	/// </summary>
	public const float BossDistance = WorldBuilderStrategy.RoadLength * 0.6f;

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
		if (gameSession.State != GameSessionModel.GameState.Playing)
		{
			return;
		}
		UpdateBossSpawn();
		if (gameSession.BossVehicle != null || gameSession.IsBossSpawningOrPending)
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

	/// <summary>
	/// The boss is pending once the player has passed the boss rival (the BOSS entry that the
	/// rival tracker queues last and records as beaten), until the enemies on the road are gone;
	/// it then spawns at the road's far end in the player's lane, and is spawning until it reaches
	/// BossDistance.
	/// </summary>
	private void UpdateBossSpawn()
	{
		switch (gameSession.SpawnState)
		{
			case GameSessionModel.SpawnStates.None:
				if (gameSession.BossSpawnCount == 0 && gameSession.RivalsBeaten.Exists(r => r.EntryModel.Clide == "BOSS"))
				{
					gameSession.SpawnState = GameSessionModel.SpawnStates.BossPending;
				}
				break;
			case GameSessionModel.SpawnStates.BossPending:
				if (gameSession.ActiveEnemies == 0)
				{
					SpawnBoss(gameSession.LeagueRoom.BossVehicle);
				}
				break;
			case GameSessionModel.SpawnStates.BossSpawning:
				if (gameSession.BossVehicle == null || gameSession.BossVehicle.Runner.Distance <= BossDistance)
				{
					gameSession.SpawnState = GameSessionModel.SpawnStates.None;
				}
				break;
		}
	}

	/// <summary>
	/// The league's promotion boss: killing it fires the session's OnBossDefeated.
	/// </summary>
	private void SpawnBoss(VehicleTemplate template)
	{
		Logger.LogCh(Logger.Channels.Game, "Spawn boss", template.id);
		var boss = gameSession.CreateVehicleModel(false, false, new VehicleProfileTO { Template = template.id });
		boss.Team = Teams.Enemy;
		boss.Runner.Distance = WorldBuilderStrategy.RoadLength;
		boss.Runner.Position = gameSession.ActiveVehicle.Runner.Position;
		boss.Health.OnDeath.AddListener(source => gameSession.OnBossDefeated.Fire(boss));

		gameSession.BossSpawnCount++;
		gameSession.IsLeaguePromotionBoss = true;
		gameSession.SpawnState = GameSessionModel.SpawnStates.BossSpawning;
		gameSession.OnBossSpawned.Fire(boss);
	}
}
