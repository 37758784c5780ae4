/*
 * Races are driven through RaceRig without the menus. Run boots a player on a throwaway data
 * folder, and Race starts a session already in the Playing state. Each test then places an
 * obstacle, a shot or an enemy by lane Position and Distance, and calls rig.Tick with 0.5f or a
 * value made by Finger until the moment it waits for. Tick counts are capped, so a race that never
 * reaches that moment fails an assertion instead of looping. Dodge counts are read only after
 * GameBoot.RunFrames has run past PlayerVehicleController.DodgeAwardDelay.
 */
using System;
using System.IO;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Near misses counted as dodges, and drones flying and firing with the player, in races on
	/// the shipped config ticked as GameRunner ticks them.
	/// </summary>
	public class DodgeAndDroneTests
	{
		/// <summary>
		/// xUnit builds a new instance of the class for each test, so every test gets its own
		/// RaceRig.
		/// </summary>
		readonly RaceRig rig = new RaceRig();

		/// <summary>
		/// The state is set directly to Playing, so these races skip the starting state that the
		/// menu path waits in.
		/// </summary>
		GameSessionModel Race(PlayerProfile player)
		{
			var session = rig.CreateRace(player, new RaceSettings { ScoreStat = StatType.HighScore, GamesPlayedStat = StatType.RACES_COMPLETED, MaxContinues = 1 });
			session.SetState(GameSessionModel.GameState.Playing);
			return session;
		}

		/// <summary>
		/// Maps a lane position to the value rig.Tick is given, with the same position / 935 + 0.5
		/// that HudTests scales by Screen.width. Position 0 gives 0.5, the value the other ticks
		/// pass.
		/// </summary>
		static float Finger(float position)
		{
			return position / 935f + 0.5f;
		}

		static void Run(string name, Action<PlayerProfile> body)
		{
			// The GUID in format N (32 hex digits) keeps each run's data folder apart from earlier
			// runs and from other tests.
			string data = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
			try
			{
				body(RaceRig.Boot(data));
			}
			finally
			{
				// Runs even when body throws, so a failed assertion still resets the engine loop
				// and removes the folder before the next test.
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void ObstacleThatPassesBesideThePlayerCountsOneDodgeAfterTheDelay()
		{
			Run("dodge", player =>
			{
				var session = Race(player);
				int dodged = 0;
				session.OnPlayerDodged.AddListener(t => dodged++);
				long before = player.Stats.Get(StatType.ObstaclesDodged);
				var obstacle = session.CreateObstacleModel(GameConfigHandler.Instance.Data.ObstacleDatabase[0]);
				// One LaneWidth beside position 0 and 600 ahead, so it goes past without touching.
				obstacle.Runner.Position = WorldBuilderStrategy.LaneWidth;
				obstacle.Runner.Distance = 600f;

				// Ticks until the obstacle is more than HitHalfLength behind, past any overlap,
				// with 60 ticks as the cap.
				for (int i = 0; i < 60 && obstacle.Runner.Distance > -WorldBuilderStrategy.HitHalfLength; i++)
				{
					rig.Tick(session, 0.5f);
				}
				Assert.True(session.PlayerVehicle.Health.IsAlive);
				// No award yet: the count waits for the delay.
				Assert.Equal(before, player.Stats.Get(StatType.ObstaclesDodged));

				// The cast truncates, so the extra frame covers the rest of the delay. A delay of
				// 0.5 with frames of 1/60 gives 30 + 1 = 31 frames, which is still enough if
				// rounding leaves 29.99.
				GameBoot.RunFrames((int)(PlayerVehicleController.DodgeAwardDelay / EngineLoop.FrameTime) + 1);
				rig.Tick(session, 0.5f);
				rig.Tick(session, 0.5f);
				// The stat rises by exactly one and OnPlayerDodged fires once, so the dodge is not
				// awarded again on the later ticks.
				Assert.Equal(before + 1, player.Stats.Get(StatType.ObstaclesDodged));
				Assert.Equal(1, dodged);
			});
		}

		[Fact]
		public void EnemyShotThatDrawsLevelAndThenHitsIsNotCounted()
		{
			Run("dodge-hit", player =>
			{
				var session = Race(player);
				var enemy = session.CreateVehicleModel(false, false, new VehicleProfileTO { Template = "npc_1" });
				enemy.Runner.Position = -2 * WorldBuilderStrategy.LaneWidth;
				enemy.Runner.Distance = WorldBuilderStrategy.RoadLength;
				var weapon = GameConfigHandler.Instance.Data.WeaponDatabase[0];
				// The shot comes from the enemy's weapons with LaneWidth, 600 and Vector2.down,
				// the same lane and distance as the obstacle in the dodge test.
				session.CreateProjectileModel(enemy.Weapons, weapon, null, WorldBuilderStrategy.LaneWidth, 600f, Vector2.down, 0f, default(TargetType));
				// The new projectile is taken as the list's last entry.
				var shot = session.Projectiles[session.Projectiles.Count - 1];
				long before = player.Stats.Get(StatType.ProjectilesDodged);
				int health = session.PlayerVehicle.Health.CurrentHealth;

				// Level with the player one lane over: a near miss; then the player steers into it.
				for (int i = 0; i < 30 && Mathf.Abs(shot.Runner.Distance) >= WorldBuilderStrategy.HitHalfLength; i++)
				{
					// Ticks at 0.5 until the shot's Distance is within HitHalfLength on either
					// side, the near miss.
					rig.Tick(session, 0.5f);
				}
				for (int i = 0; i < 10 && !shot.HasHit; i++)
				{
					// Steers toward LaneWidth each tick until the shot reports a hit, for at most
					// 10 ticks.
					rig.Tick(session, Finger(WorldBuilderStrategy.LaneWidth));
				}
				// The hit took off exactly the weapon's damage.
				Assert.Equal(health - weapon.damage, session.PlayerVehicle.Health.CurrentHealth);

				GameBoot.RunFrames((int)(PlayerVehicleController.DodgeAwardDelay / EngineLoop.FrameTime) + 1);
				rig.Tick(session, Finger(WorldBuilderStrategy.LaneWidth));
				// Once the shot has hit, the earlier near miss must not turn into a dodge after
				// the delay.
				Assert.Equal(before, player.Stats.Get(StatType.ProjectilesDodged));
			});
		}

		[Fact]
		public void OwnedDroneSpawnsWithThePlayerAndItsShotsHitAnEnemy()
		{
			Run("drone", player =>
			{
				((PlayerGarage)player.Garage).Drones.Add(new DroneProfileTO { Template = "drone_1" });
				// Read before Race, because the stat is already one higher once the session
				// exists.
				long spawned = player.Stats.Get(StatType.DronesSpawned);
				var session = Race(player);
				rig.TrackDrones(session);

				// Exactly one drone for the one owned, and it is linked to the player vehicle in
				// both directions.
				Assert.Single(session.Drones);
				var drone = session.Drones[0];
				Assert.Same(session.PlayerVehicle, drone.Parent);
				Assert.Same(drone, session.PlayerVehicle.Drones[0]);
				Assert.Equal(spawned + 1, player.Stats.Get(StatType.DronesSpawned));

				rig.Tick(session, 0.5f);
				// After one tick the drone sits one LaneWidth below the player's position.
				Assert.Equal(-WorldBuilderStrategy.LaneWidth, drone.Runner.Position - session.PlayerVehicle.Runner.Position);

				// An enemy in the drone's lane, out of the line of the player's own guns.
				var enemy = session.CreateVehicleModel(false, false, new VehicleProfileTO { Template = "npc_1" });
				enemy.Runner.Position = drone.Runner.Position;
				enemy.Runner.Distance = 800f;
				int health = enemy.Health.CurrentHealth;
				bool droneHit = false;
				// The flag turns true only for a hit by the drone's weapons on this enemy that
				// left its health below the starting value. The |= keeps it true on later events.
				session.OnBulletHitsVehicle.AddListener(e => droneHit |= ((ProjectileModel)e.First).Source == drone.Weapons
					&& e.Second == enemy && enemy.Health.CurrentHealth < health);
				// Up to 60 ticks for the drone to fire and hit.
				for (int i = 0; i < 60 && !droneHit; i++)
				{
					rig.Tick(session, 0.5f);
				}
				Assert.True(droneHit, "no drone shot damaged the enemy");
			});
		}
	}
}
