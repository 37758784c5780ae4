using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Races run on the shipped config, ticked as GameRunner ticks the session, without views.
	/// </summary>
	public class RaceTests
	{
		const float Dt = 1f / 30f;

		readonly List<ITickable> tickables = new List<ITickable>();
		readonly List<ITickableDestroyable> destroyables = new List<ITickableDestroyable>();

		static PlayerProfile Boot(string data)
		{
			EngineLoop.Reset();
			Application.persistentDataPath = Directory.CreateDirectory(data).FullName;
			EngineLoop.AddScene("Startup", Program.BuildStartupScene);
			SceneManager.LoadScene("Startup");
			for (int frame = 0; frame < 900 && UnityEngine.Object.FindObjectOfType<MainMenu>() == null; frame++)
			{
				EngineLoop.RunFrame();
				Program.AcceptTerms();
			}
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenu>());
			return App.Instance.Profile;
		}

		GameSessionModel CreateRace(PlayerProfile player, int maxContinues)
		{
			var settings = new RaceSettings { ScoreStat = StatType.HighScore, GamesPlayedStat = StatType.RACES_COMPLETED, MaxContinues = maxContinues };
			var session = new GameSessionModel(player, null, settings);
			session.OnVehicleCreated.AddListener(v => Track(v.Controller));
			session.OnVehicleDestroyed.AddListener(v => Untrack(v.Controller));
			session.OnProjectileCreated.AddListener(p => Track(p.Controller));
			session.OnProjectileDestroyed.AddListener(p => Untrack(p.Controller));
			session.OnPickupCreated.AddListener(p => Track(p.Controller));
			session.OnPickupDestroyed.AddListener(p => Untrack(p.Controller));
			session.OnObstacleCreated.AddListener(o => Track(o.Controller));
			session.OnObstacleDestroyed.AddListener(o => Untrack(o.Controller));

			session.InputController = new PlayerInputController();
			session.InputController.Init(session);
			tickables.Add(session.InputController);
			session.WorldBuilderStrategy = new WorldBuilderStrategy();
			session.AIVehicleSpawnStrategy = new AIVehicleSpawnStrategy();
			session.PickupSpawnStrategy = new PickupSpawnerStrategy();
			session.ScoreTracking = new ScoreTracker(session, settings.ScoreStat);
			session.WorldBuilderStrategy.Init(session);
			tickables.Add(session.WorldBuilderStrategy);
			session.AIVehicleSpawnStrategy.Init(session, null);
			tickables.Add(session.AIVehicleSpawnStrategy);
			session.PickupSpawnStrategy.Init(session);
			tickables.Add(session.PickupSpawnStrategy);
			session.ScoreTracking.Init();
			tickables.Add(session.ScoreTracking);
			session.SpawnPlayer();
			session.SetState(GameSessionModel.GameState.Starting);
			return session;
		}

		void Track(object controller)
		{
			tickables.Add((ITickable)controller);
			destroyables.Add((ITickableDestroyable)controller);
		}

		void Untrack(object controller)
		{
			tickables.Remove((ITickable)controller);
			destroyables.Remove((ITickableDestroyable)controller);
		}

		/// <summary>
		/// One frame of GameRunner's play loop, with the finger held at a screen x (0..1).
		/// </summary>
		void Tick(GameSessionModel session, float fingerX)
		{
			Input.SetPointer(true, new Vector3(fingerX * Screen.width, 0f, 0f));
			session.DriveTime += Dt;
			for (int i = 0; i < tickables.Count; i++)
			{
				tickables[i].Tick(Dt);
			}
			for (int i = destroyables.Count - 1; i >= 0; i--)
			{
				if (i < destroyables.Count)
				{
					destroyables[i].TryDestroy(Dt);
				}
			}
			session.Tick(Dt);
			session.DestroyDeferred();
		}

		[Fact]
		public void RaceRunsFromSpawnToAPaidContinue()
		{
			string data = Path.Combine(Path.GetTempPath(), "race-" + Guid.NewGuid().ToString("N"));
			try
			{
				var player = Boot(data);
				var session = CreateRace(player, 1);
				Assert.NotNull(session.PlayerVehicle);
				Assert.Equal(Teams.Friendly, session.PlayerVehicle.Team);
				Assert.Equal(100 + 100, session.PlayerVehicle.Health.MaxHealth);
				var firstZone = session.ActiveZoneTemplate;
				ZoneTemplate changedTo = null;
				session.WorldBuilderStrategy.OnZoneChanged.AddListener((zone, type) => changedTo = zone);

				session.SetState(GameSessionModel.GameState.Playing);
				int premium = player.Resources.Get(ResourceType._iGC);
				long kills = player.Stats.Get(StatType.Kills);
				bool enemyFired = false;
				session.OnProjectileCreated.AddListener(p => enemyFired |= p.Team == Teams.Enemy);

				// Follow the enemies' lane with the finger until one has fired, one has been shot down
				// and a pickup collected.
				int frames = 0;
				for (; frames < 30 * 60 && (player.Stats.Get(StatType.Kills) == kills || session.SessionResources.ResourcesByType.Count == 0 || !enemyFired); frames++)
				{
					var enemy = session.Vehicles.Find(v => v.Team == Teams.Enemy);
					float x = enemy != null ? (enemy.Runner.Position / 935f + 0.5f) : 0.5f;
					var pickup = session.Pickups.Count > 0 ? session.Pickups[0] : null;
					if (enemy == null && pickup != null)
					{
						x = pickup.Runner.Position / 935f + 0.5f;
					}
					Tick(session, x);
					if (!session.PlayerVehicle.Health.IsAlive)
					{
						break;
					}
				}
				Assert.True(player.Stats.Get(StatType.Kills) > kills, "no enemy killed");
				Assert.True(enemyFired, "no enemy shot");
				Assert.True(session.ScoreTracking.KillScore > 0);
				Assert.True(session.DistanceTravelled > 0);
				Assert.NotEmpty(session.SessionResources.ResourcesByType);

				session.NextZoneTraveller += 1;
				Tick(session, 0.5f);
				Assert.NotNull(changedTo);
				Assert.NotSame(firstZone, changedTo);
				Assert.Same(changedTo, session.ActiveZoneTemplate);

				// Sit in front of enemies until the player dies.
				for (int i = 0; i < 30 * 120 && session.PlayerVehicle.Health.IsAlive; i++)
				{
					var enemy = session.Vehicles.Find(v => v.Team == Teams.Enemy);
					Tick(session, enemy != null ? enemy.Runner.Position / 935f + 0.5f : 0.5f);
				}
				Assert.False(session.PlayerVehicle.Health.IsAlive);

				player.Resources.Add(ResourceType._iGC, 5, false, false, RewardTerminal.RaceEnd);
				premium = player.Resources.Get(ResourceType._iGC);
				Assert.Equal(GameSessionModel.ContinueRaceResult.Success, session.ContinueRace());
				Assert.Equal(premium - 5, player.Resources.Get(ResourceType._iGC));
				Assert.True(session.PlayerVehicle.Health.IsAlive);
				Assert.Equal(GameSessionModel.GameState.Playing, session.State);
				Assert.False(session.PermittedMoreContinues());
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}
	}
}
