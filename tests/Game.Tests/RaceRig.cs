using System.Collections.Generic;
using com.torvinex.pangolin;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// A race session built and ticked as GameRunner builds and ticks it, without views.
	/// </summary>
	public class RaceRig
	{
		public const float Dt = 1f / 30f;

		/// <summary>Launches the game to its main menu with a fixed seed: the race's spawns are
		/// random, so the same race plays whatever ran before.</summary>
		public static PlayerProfile Boot(string data)
		{
			GameBoot.Launch(data);
			UnityEngine.Random.InitState(1);
			GameBoot.RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenu>() != null, 900);
			return App.Instance.Profile;
		}

		readonly List<ITickable> tickables = new List<ITickable>();
		readonly List<ITickableDestroyable> destroyables = new List<ITickableDestroyable>();

		public GameSessionModel CreateRace(PlayerProfile player, RaceSettings settings)
		{
			tickables.Clear();
			destroyables.Clear();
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

		/// <summary>
		/// Ticks the session's drones, and those it creates later, as GameRunner does.
		/// </summary>
		public void TrackDrones(GameSessionModel session)
		{
			session.Drones.ForEach(d => Track(d.Controller));
			session.OnDroneCreated.AddListener(d => Track(d.Controller));
			session.OnDroneDestroyed.AddListener(d => Untrack(d.Controller));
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
		public void Tick(GameSessionModel session, float fingerX)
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
	}
}
