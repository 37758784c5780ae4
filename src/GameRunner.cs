/*
 * Builds one race session and then runs it frame by frame until it ends. CreateGame is a coroutine
 * that creates the GameSessionModel, subscribes to its entity and state events, makes the view
 * manager and camera, and then initialises input, world building, rival tracking, AI spawning,
 * pickups, tier tracking and scoring across several frames. Each of these is added to a shared
 * tick list. It then spawns the player, loads HUDs and overlays, and sets the state to Starting.
 * RunGame must follow it: it waits out Starting, runs the playing loop, handles death through the
 * continue or mission flow and stage completion, and then waits through the end states.
 * Controllers of spawned entities join and leave the tick lists through the session's created and
 * destroyed events.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.network;
using com.torvinex.pangolin.util;
using com.torvinex.pangolin.Analytics;
using com.torvinex.pangolin.Util;
using com.torvinex.pangolin.Logic;
using DG.Tweening;
using Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.iap;
// namespaces to mirror client
using UnityEngine;

public class GameRunner : MonoBehaviour {

	/// <summary>
	/// Null until CreateGame runs, and nearly every other member of this class reads it, including
	/// OnDestroy.
	/// </summary>
	public GameSessionModel GameSession {
		get; private set;
	}	

	private ViewManager ViewManager;
	private ICameraController CameraController;
	
	/// <summary>
	/// Ticked in the order items were added. The setup strategies go in during CreateGame, and
	/// entity controllers are added or removed by the created and destroyed callbacks.
	/// </summary>
	private List<ITickable> TickableEntities = new List<ITickable>();
	/// <summary>
	/// Holds the same controllers as TickableEntities, so each callback keeps the two lists in
	/// step. Each frame these get a TryDestroy call after every entity has ticked.
	/// </summary>
	private List<ITickableDestroyable> TickableDestroyableEntities = new List<ITickableDestroyable>();

	/// <summary>
	/// SmoothDamp velocity state for the two buff difficulty values. It must persist between
	/// frames, so it lives in fields rather than locals.
	/// </summary>
	private float difficultyBonusVelocity, difficultyModifierVelocity;
	
	public IEnumerator CreateGame(PlayerProfile player, IPangolinCoroutineRunner coroutineRunner, PlayerBuffTemplate[] playerBuffTemplates, RaceSettings raceSetting) {

		// Resets the time scale here because the Tab cheat and the stage-complete tween in this
		// class both change it.
		Time.timeScale = 1f;
		
		GameSession = new GameSessionModel(player,playerBuffTemplates,raceSetting);
		// Listeners are attached before any strategy is initialised, so every controller created
		// from here on reaches the tick lists.
		GameSession.OnRoadChunkCreated.AddListener(OnRoadChunkCreated);
		GameSession.OnRoadChunkDestroyed.AddListener(OnRoadChunkDestroyed);
		GameSession.OnRoadOverlayCreated.AddListener(OnRoadOverlayCreated);
		GameSession.OnRoadOverlayDestroyed.AddListener(OnRoadOverlayDestroyed);
		GameSession.OnVehicleCreated.AddListener(OnVehicleCreated);
		GameSession.OnVehicleDestroyed.AddListener(OnVehicleDestroyed);
		GameSession.OnDroneCreated.AddListener(OnDroneCreated);
		GameSession.OnDroneDestroyed.AddListener(OnDroneDestroyed);
		GameSession.OnProjectileCreated.AddListener(OnProjectileCreated);			
		GameSession.OnProjectileDestroyed.AddListener(OnProjectileDestroyed);
		GameSession.OnPickupCreated.AddListener(OnPickupCreated);			
		GameSession.OnPickupDestroyed.AddListener(OnPickupDestroyed);
		GameSession.OnObstacleCreated.AddListener(OnObstacleCreated);
		GameSession.OnObstacleDestroyed.AddListener(OnObstacleDestroyed);
		
		GameSession.OnStateChanged.AddListener(OnStateChanged);
		GameSession.OnPlayerSpawned.AddListener(OnPlayerSpawned);
		
		// Create the ViewManager
		GameObject ViewManagerGO = new GameObject("ViewManager",new[] {typeof(ViewManager)});
		// The component was added by passing its type to the GameObject constructor, so it is
		// fetched here rather than added.
		ViewManager = ViewManagerGO.GetComponent<ViewManager>();
		ViewManager.Init(GameSession);
		
		// Create the CameraController
		CameraController = new FixedCameraController(GameSession,Camera.main);
				
		// The input controller is stored on the session before its Init so later setup steps can
		// reach it through GameSession.
		GameSession.InputController = new PlayerInputController();
		
		NetworkManager networkManager = App.Instance.Network;

		// Init entities
		GameSession.InputController.Init(GameSession);
		TickableEntities.Add(GameSession.InputController);
		
		// Each yield spreads the setup over a separate frame.
		yield return null;
		
		GameSession.WorldBuilderStrategy = new WorldBuilderStrategy();
		GameSession.RivalTracking = new RivalTracker();
		GameSession.AIVehicleSpawnStrategy = new AIVehicleSpawnStrategy();
		GameSession.PickupSpawnStrategy = new PickupSpawnerStrategy();
		// ScoreTracker is created here but initialised only after TierTracker.Init, which receives
		// it.
		GameSession.ScoreTracking = new ScoreTracker(GameSession, GameSession.Settings.ScoreStat);
		GameSession.TierTracker = new HolidayTierTracker();
		
		GameSession.WorldBuilderStrategy.Init(GameSession);
		TickableEntities.Add(GameSession.WorldBuilderStrategy);
		yield return null;
		
		// Uses the race setting's leaderboard when both the setting and its LeaderboardModel are
		// non-null. Otherwise it uses the network manager's league room.
		GameSession.RivalTracking.Init(GameSession,raceSetting != null && raceSetting.LeaderboardModel != null ? raceSetting.LeaderboardModel :  networkManager.LeagueRoom);
		TickableEntities.Add(GameSession.RivalTracking);
		yield return null;
		
		GameSession.AIVehicleSpawnStrategy.Init(GameSession,coroutineRunner);
		TickableEntities.Add(GameSession.AIVehicleSpawnStrategy);
		yield return null;
		
		GameSession.PickupSpawnStrategy.Init(GameSession);
		TickableEntities.Add(GameSession.PickupSpawnStrategy);					
		yield return null;
		
		// TierTracker was just created, so in practice this gates on HolidayConfig alone. Without
		// it the tracker is neither initialised nor ticked.
		if (GameSession.TierTracker != null && GameSession.Settings.HolidayConfig != null) {
			GameSession.TierTracker.Init(GameSession.ScoreTracking, GameSession.Settings.LeaderboardModel,
				GameSession.Settings.HolidayConfig, GameSession.Player);
			TickableEntities.Add(GameSession.TierTracker);
		}
		
		GameSession.ScoreTracking.Init();
		TickableEntities.Add(GameSession.ScoreTracking);
		yield return null;

		// So slipstream detector has existing vehicles
		GameSession.SpawnPlayer();
		
		yield return null;
		yield return null;

		// The HUDs and overlays load after the player exists and before Starting, so their Init
		// sees a spawned player.
		LoadHUDs();
		LoadOverlays();
		
		// RunGame loops on this state until something else moves the session to Playing.
		GameSession.SetState(GameSessionModel.GameState.Starting);
		
		yield return null;
	}

	/// <summary>
	/// Runs the game. Should be the last thing to run before transitioning to Game scene
	/// As it fires the Game Start event
	/// </summary>
	public IEnumerator RunGame() {
		// Expects CreateGame to have completed; GameSession and ViewManager are used without
		// checks.
		Logger.LogCh("Game","RunGame Start");

		if (GameSession.GetActiveEvent() != null) {
			SetCurrentEventVehicleSharedMaterial();	
		}

		CalculateEstimatedScores();
		
		// Fire the event that the game is ready
		GameSession.Player.EventBus.Fire(new GameReadyEvent(){gameSessionModel = GameSession});
		
		// Wait for non-idle start
		while (GameSession.State == GameSessionModel.GameState.Starting) {
			// During Starting only the world builder, the active vehicle's controller, the view
			// and the camera advance. The tick lists and the session model do not.
			GameStartingUpdate();
			yield return null;
		}

		// Reuses a FramerateRecorder already on this GameObject, or adds one.
		var framerateRecorder = this.gameObject.AddMissingComponent<Util.FramerateRecorder>();

		// Resource gains are counted only from here until the listener is removed after the
		// playing loops.
		GameSession.SessionResources.EventBus.AddListener<ResourceAddedEvent>(OnResourceAdded);

		GameSession.StartTime = Time.time;
		GameSession.DriveTime = 0;

		// Main game loop
		bool fastForwardMode = false;
		bool invulnerableMode = false;
		// Built once per race so the cheats add and remove the same instance.
		invulnerableTemplate = MakeInvulnerableBuff();

		if (GameSession.Settings.UseBoosts) {
			GameSession.Player.RaceBoosts.ApplySelectedBoosts(GameSession);
		}
		
		// The outer loop starts again whenever a continue returns the state to Playing. The inner
		// loop ends on any state change or on player death.
		while (GameSession.State == GameSessionModel.GameState.Playing) {
			framerateRecorder.Reset();
			framerateRecorder.enabled = true;

			while (GameSession.State == GameSessionModel.GameState.Playing) {
				GamePlayingUpdate(ref fastForwardMode,ref invulnerableMode);

				// Breaking here leaves the state at Playing, which the check below reads as a
				// death.
				if (!GameSession.PlayerVehicle.Health.IsAlive) {
					// Core game died, wait until we show prompt
					break;
				}
				
				yield return null;
			}

			// Frame rate is sampled per playing stretch, so a race with continues sends one report
			// for each stretch.
			framerateRecorder.enabled = false;
			var stats = framerateRecorder.GetStats();
			LogSetup.SendPerformanceData("gamefps", stats);

			// Reset time scale before switching to score screen
			Time.timeScale = 1;
			
			// Start flow
			if (GameSession.State == GameSessionModel.GameState.Playing) {
				// The state can still be Playing here only when the inner loop broke on death.
				GameSession.Player.Stats.Add(StatType.GameDeaths,1);
				
				// Wait 1 second before transitioning to StageEnd flow
				yield return new WaitForSeconds(1.0f);
				
				Resource cost = GameSession.GetCurrentContinueCost();
				
				// A continue is offered if the session allows more and the player can either pay
				// the cost or be prompted to buy the shortfall.
				if (GameSession.PermittedMoreContinues() && (GameSession.Player.Resources.CanAfford(cost) || InsufficentFundsDialog.CanPromptPurchase(GameSession.GetPlayerShop(), cost))) {
					GameSession.SetState(GameSessionModel.GameState.Continue);

					// While the continue prompt is up, only the view and camera advance.
					while (GameSession.State == GameSessionModel.GameState.Continue) {
						RaceEndUpdate();
						yield return null;
					}

					// Back in Playing means the continue was taken. Any other state ends the outer
					// loop at the continue below, because its condition fails.
					if (GameSession.State == GameSessionModel.GameState.Playing) {
						GameSession.Player.Stats.Add(StatType.Revives,1);
						
						if (GameSession.Settings.UseBoosts) {
							GameSession.Player.RaceBoosts.ApplySelectedBoostsForContinue(GameSession);
						}
					}

					// Skip the rest of the flow once the continue prompt has been shown
					continue;
				}
				
				// Reached only when no continue can be offered; the mission screen comes first and
				// its change to Finished triggers PushEndGameStats through OnStateChanged.
				GameSession.SetState(GameSessionModel.GameState.Missions);
			
			} else if (GameSession.State == GameSessionModel.GameState.StageComplete) {

				// Starts the slow-motion ending once, then ticks it until the state leaves
				// StageComplete.
				StageCompleteStart();
				while (GameSession.State == GameSessionModel.GameState.StageComplete) {
					StageCompleteUpdate();
					yield return null;
				}
			}
		}

		// Removed here so resource events after the race are not counted as gains.
		GameSession.SessionResources.EventBus.RemoveListener<ResourceAddedEvent>(OnResourceAdded);
		
		PangolinAnalytics.TrackRaceEnd(GameSession);
		PangolinAppsFlyerAnalytics.TrackRaceEnd(GameSession.Player);

		// State must be missions
		// Wait else until game is suspending and back on the menu scene
		while (GameSession.State == GameSessionModel.GameState.Missions || 
			GameSession.State == GameSessionModel.GameState.Interstitial ||
		       GameSession.State == GameSessionModel.GameState.Finished) {
			// Only the view advances until the state leaves Missions, Interstitial and Finished.
			RaceEndUpdate();
			yield return null;
		}

		// Clean up
		invulnerableTemplate = null;

		Logger.LogCh("Game","RunGame End");
	}

	private void GameStartingUpdate () {
		float deltaTime = Time.deltaTime;
				
		// The world keeps building during the countdown, so the road is already present when play
		// begins.
		if (GameSession.WorldBuilderStrategy != null) {
			GameSession.WorldBuilderStrategy.Tick(deltaTime);
		}

		if (GameSession.ActiveVehicle != null)
			GameSession.ActiveVehicle.Controller.Tick(deltaTime);
		
		ViewManager.Tick(deltaTime);

		CameraController.LateTick(deltaTime);
	}

	/// <summary>
	/// Applies the active event's car texture and colours to the event vehicle's shared material
	/// </summary>
	private void SetCurrentEventVehicleSharedMaterial() {
		// The caller checks that an active event exists. A missing template for its id ends the
		// method without changes.
		var eventEntryTO = GameSession.GetActiveEvent();
		var eventTemplate = GameConfigHandler.Instance.Data.GetEventDatabaseById(eventEntryTO.ActiveEvent);

		if (eventTemplate == null) {
			return;
		}
		
		// Changes the prefab's shared material, so every renderer using that material shows the
		// event texture and colours.
		var vehiclePrefabSprite = ResourceCache.Load<SpriteRenderer>(eventTemplate.EventVehiclePrefab);
		
		// The texture and the three colours are applied together, and only when a car texture path
		// is set.
		if (!string.IsNullOrEmpty(eventTemplate.CarTexture)) {
			TextureUtils.UpdateCustomMaterial(vehiclePrefabSprite.sharedMaterial,
				ResourceCache.Load<Texture>(eventTemplate.CarTexture), 
				UnityStringUtils.GetColorFromHexString(eventTemplate.Colour1),
				UnityStringUtils.GetColorFromHexString(eventTemplate.Colour2),
				UnityStringUtils.GetColorFromHexString(eventTemplate.Colour3));	
		}
	}

	/// <summary>
	/// Toggles "fast forward" and invulnerability cheats
	/// </summary>
	/// <param name="fastForwardMode"></param>
	/// <param name="invulnerableMode"></param>
	/// <param name="invulnerableTemplate"></param>
	private void CheckFastForwardMode(ref bool fastForwardMode, ref bool invulnerableMode, BuffTemplate invulnerableTemplate) {
		// (i) invulnerability
		bool newInvulnerableMode = App.CheatKeyDown(KeyCode.I);
		if (newInvulnerableMode) {
			invulnerableMode = !invulnerableMode;
			if (invulnerableMode) {
				GameSession.PlayerVehicle.Buffs.AddBuff(invulnerableTemplate);
			} else {
				GameSession.PlayerVehicle.Buffs.RemoveBuff(invulnerableTemplate);
			}
		}

		// (TAB) time-scale
		bool newFastForwardMode = App.CheatKeyHeld(KeyCode.Tab);
		// Acts only on edges: pressing Tab sets time to 4x and adds invulnerability, and releasing
		// it restores 1x and removes the buff.
		if (newFastForwardMode && !fastForwardMode) {
			Time.timeScale = 4;
			GameSession.PlayerVehicle.Buffs.AddBuff(invulnerableTemplate);
		} else if (!newFastForwardMode && fastForwardMode) {
			Time.timeScale = 1;
			GameSession.PlayerVehicle.Buffs.RemoveBuff(invulnerableTemplate);
		}
		fastForwardMode = newFastForwardMode;

	}

	/// <summary>
	/// An infinite-lifetime invulnerable buff, so it stays until removed explicitly.
	/// </summary>
	private static BuffTemplate MakeInvulnerableBuff() {
		BuffTemplate invulnerableTemplate;
		invulnerableTemplate = new BuffTemplate() {
			invulnerable = true,
			lifeTimeType = BuffLifetimeType.Infinite
		};
		return invulnerableTemplate;
	}

	#region epilogue

	/// <summary>
	/// Steps in order: cheats, time accounting, entity ticks, model tick, deferred destruction,
	/// view, camera, then difficulty.
	/// </summary>
	private void GamePlayingUpdate(ref bool fastForwardMode, ref bool invulnerableMode) {
		// Process game state

		// Check for invulnerability or timeScale
		CheckFastForwardMode(ref fastForwardMode, ref invulnerableMode, invulnerableTemplate);

		// (k) Kill the player for testing (use invulnerability toggle to prevent death)
		if (App.CheatKeyDown(KeyCode.K)) {
			GameSession.ActiveVehicle.Health.Kill(new DamageSource {type = "UNITY_K", id = "KEY"}, true);
		}

		float deltaTime = Time.deltaTime;

		GameSession.DriveTime += deltaTime;
		// Drive time is stored in milliseconds, truncated; a 0.016 s frame adds 16.
		GameSession.Player.Stats.Add(StatType.ElapsedDriveTime, (long) (deltaTime * 1000));

		// Entities tick before the model, and deferred destruction runs only after both, so
		// nothing is removed mid-update.
		TickAllEntities(deltaTime);

		// Tick model
		GameSession.Tick(deltaTime);
		// Check deferred
		GameSession.DestroyDeferred();

		ViewManager.Tick(deltaTime);

		CameraController.LateTick(deltaTime);

		ZoneTemplate zone = GameSession.ActiveZoneTemplate;

		// Caps the speed term. With factor 0.01, maxDelta is 1.5, so the multiplier grows at 0.01
		// per second and stops at 2.5 after 150 s.
		float maxDelta = 1 + zone.speedDifficultyIncreaseFactor * 50;

		// Eases both values toward the active vehicle's current buff totals with a 0.2 s smoothing
		// time, so buff changes do not jump.
		GameSession.BuffDifficultyBonus = Mathf.SmoothDamp(GameSession.BuffDifficultyBonus, GameSession.ActiveVehicle.Buffs.DifficultyBonus, ref difficultyBonusVelocity, 0.2f);
		GameSession.BuffDifficultyModifier = Mathf.SmoothDamp(GameSession.BuffDifficultyModifier, GameSession.ActiveVehicle.Buffs.DifficultyModifier, ref difficultyModifierVelocity, 0.2f);

		// While a boss is present, all scaling timers pause. The only action is to lift a
		// non-positive speed multiplier back to 1.
		if (GameSession.BossVehicle != null) {
			if (GameSession.SpeedDifficultyMultiplier <= 0f) {
				GameSession.SpeedDifficultyMultiplier = 1;
			}
			
		} else {
			
			// Increase spawn rate
			if (zone.enemyDifficulty == DifficultyType.Default) {
				// Power is factor^(1 + seconds). With factor 1.01 after 10 s, this is 1.01^11,
				// about 1.116.
				GameSession.EnemyDifficultyScaling += deltaTime;
				GameSession.EnemyPowerMultiplier = Mathf.Pow(zone.enemyDifficultyFactor, 1 + GameSession.EnemyDifficultyScaling);
			} else if (zone.enemyDifficulty == DifficultyType.Fixed) {
				GameSession.EnemyPowerMultiplier = zone.enemyDifficultyFixed;
			}
		
			if (zone.speedDifficulty == DifficultyType.Default) {
				// Increase speed
				GameSession.SpeedDifficultyScaling += deltaTime;
				// Grows with the seconds played outside boss fights. With factor 0.01 after 20 s
				// this is 1.2.
				GameSession.SpeedDifficultyMultiplier = 1 + Mathf.Min(zone.speedDifficultyIncreaseFactor * GameSession.SpeedDifficultyScaling, maxDelta);
			} else if (zone.speedDifficulty == DifficultyType.Fixed) {
				GameSession.SpeedDifficultyMultiplier = zone.speedDifficultyFixed;
			}
			
			// Increase player cost
			GameSession.VehicleWeightingScale += deltaTime;
			
			// Advance towards the next zone over time
			GameSession.NextZoneTraveller += 0.006666667f * deltaTime;
		}
		
		// Stage timer
		HolidayConfig eventTemplate = GameSession.Settings.HolidayConfig;
		// In holiday mode, reaching the leaderboard group's end time wipes the screen and starts
		// the stage end flow.
		if (eventTemplate != null) {
			DateTime now = GameSession.Player.Time.GetUtcNow();
			if (now >= GameSession.Player.Holidays.LeaderboardGroupEndTime) {
				GameSession.ScreenWipe(GameSession.PlayerVehicle, true);
				GameSession.StartStageEndFlow();
			}
		}

		// (n) Next zone (for testing)
		if (App.CheatKeyDown(KeyCode.N)) {
			GameSession.NextZoneTraveller += 1;
		}
	}

    private void TickAllEntities(float deltaTime)
    {
        // Tick active models
        for (int i = 0; i < TickableEntities.Count; i++) {
            // The loop reads Count on every pass, so controllers added during a tick are also
            // ticked in the same frame.
            ITickable ticking = TickableEntities[i];
            ticking.Tick(deltaTime);
        }

        // Tick destroyable models
        for (int i = TickableDestroyableEntities.Count - 1; i >= 0; i--) {
            // Walked from the end, so an entry removed during TryDestroy does not shift the
            // entries still to be visited.
            ITickableDestroyable destroy = TickableDestroyableEntities[i];
            destroy.TryDestroy(deltaTime);
        }
    }

    /// <summary>
	/// Game ends and times slows "into" stage-score view
	/// </summary>
	private void StageCompleteStart() 
	{	
		// Flash the screen
		GameSession.OnScreenFlash.Fire();

		// Freeze movement: in-accurate curve
		GameSession.InputController.Runner.Position = 0;
		// Zeroing both runners' positions is what freezes the forward movement.
		GameSession.ActiveVehicle.Runner.Position = 0;

		// Zoom out
		CameraController = new ZoomCameraController(GameSession, Camera.main, 1.35f, 0.4f);
		
		// Slowdown to end
		Time.timeScale = 1;

		// Because of From(), the time scale animates from 0.1 up to the 1 set just above, with an
		// InExpo ease over 0.35 s.
		DOTween.To(() => Time.timeScale, (a) => Time.timeScale = a, 0.1f, 0.35f)
			.From()
			.SetEase(Ease.InExpo);

		// After a 0.8 s delay, drives the speed multiplier from its current value to 0 over 0.95
		// s.
		DOTween.To( 
			() => GameSession.SpeedDifficultyMultiplier, (a) => GameSession.SpeedDifficultyMultiplier = a,  // From 1x to 0x
			0.0f, 0.95f) // 0.95
			.SetEase(Ease.InOutQuad)
			.SetDelay(0.80f);
	}

	/// <summary>
	/// To play a nice slow-motion ending
	/// </summary>
	private void StageCompleteUpdate() 
	{
		float deltaTime = Time.deltaTime;
		
		// Ticks the world builder, the active vehicle and the tick lists, but not
		// GameSession.Tick, so the session model itself does not advance.
		if (GameSession.WorldBuilderStrategy != null) {
			GameSession.WorldBuilderStrategy.Tick(deltaTime);
		}

		if (GameSession.ActiveVehicle != null)
			GameSession.ActiveVehicle.Controller.Tick(deltaTime);

		// Tick active models
        TickAllEntities(deltaTime);

		ViewManager.Tick(deltaTime);

		CameraController.LateTick(deltaTime);
	}
	

	/// <summary>
	/// [View only?] Continues "onto" score-view
	/// </summary>
	private void RaceEndUpdate() {
        // Process view
		float deltaTime = Time.deltaTime;
		
		// Only the view and camera advance; gameplay is frozen in the continue and end states.
		ViewManager.Tick(deltaTime);

		CameraController.LateTick(deltaTime);
	}

	#endregion
	
	static void CalculateEstimatedScores() {
    }

	#region Call-backs

	private void OnResourceAdded(ResourceAddedEvent ev)
	{
		// Gains are written to the app profile's stats, not to GameSession.Player. Resource types
		// not listed are ignored.
		IPlayerStats playerStats = App.Instance.Profile.Stats;
		
		switch (ev.type) {
			case ResourceType.Coin:
				playerStats.Add(StatType.CoinsGained,ev.delta);
				break;
			case ResourceType.Star:
				playerStats.Add(StatType.StarsGained,ev.delta);
				break;
			case ResourceType.Gem:
				playerStats.Add(StatType.GemsGained,ev.delta);
				break;
			case ResourceType.Token:
				playerStats.Add(StatType.TokensGained,ev.delta);
				break;
			case ResourceType.Quark:
				playerStats.Add(StatType.QuarksGained,ev.delta);
				break;
			case ResourceType.Bubble:
				playerStats.Add(StatType.ParticlesGained,ev.delta);
				break;
		}
	}
	
	private void OnStateChanged(GameSessionModel.GameState state) {
		// Of the states listed, only Finished acts, pushing the end-of-game stats once per
		// transition.
		switch (state) {
			case GameSessionModel.GameState.Invalid:
				break;
			case GameSessionModel.GameState.Starting:
				break;
			case GameSessionModel.GameState.Playing:
				break;
			case GameSessionModel.GameState.Continue:
				break;
			case GameSessionModel.GameState.Missions:
				break;
			case GameSessionModel.GameState.Finished:
				PushEndGameStats();
				break;
		}
	}

	void LoadHUDs() {
		// Starting
		LoadHUD<StartingHUD>("UIPrefabs/HUD/StartingHUD");
		
		// Game
		LoadHUD<PlayingHUD>("UIPrefabs/HUD/PlayingHUD");
		
		// The stage-cleared HUD loads only when the session has a league room. Holiday mode swaps
		// in its own continue HUD and adds a holiday-over HUD.
		if (GameSession.LeagueRoom != null) {
			LoadHUD<StageClearedHUD>("UIPrefabs/HUD/StageClearedHUD");
		}
		
		// Continue
		if (GameSession.Settings.HolidayConfig != null) {
			LoadHUD<HolidayOverHUD>("UIPrefabs/HUD/HolidayOverHUD");
			LoadHUD<ContinueHUD>("UIPrefabs/HUD/HolidayContinueHUD");
		} else {
			LoadHUD<ContinueHUD>("UIPrefabs/HUD/ContinueHUD");
		}
		
		// Missions
		LoadHUD<MissionHUD>("UIPrefabs/HUD/MissionHUD");
		
		// Game-Finished
		LoadHUD<FinishedHUD>("UIPrefabs/HUD/FinishedHUD");
	}

	void LoadOverlays() {
		// Screen-flash
		LoadOverlay<OverlayWidget>("UIPrefabs/HUD/ScreenFlashOverlay");
		
		// Mission complete
		LoadOverlay<MissionCompleteOverlay>("UIPrefabs/HUD/MissionCompleteOverlay");
		
		// Boss
		if (FeatureFlags.Bosses) {
			LoadOverlay<BossOverlay>("UIPrefabs/HUD/BossOverlay");
		}
        
		LoadOverlay<LeagueBossOverlay>("UIPrefabs/HUD/LeagueBossOverlay");
		
		// Holiday Tiers
		if (GameSession.Settings.HolidayConfig != null) {
			// The tier overlay and the rival overlay never load together; holiday mode takes
			// precedence over the Rivals flag.
			LoadOverlay<TierThresholdCrossedOverlay>("UIPrefabs/HUD/TierThresholdCrossedOverlay");
		} else if (FeatureFlags.Rivals) {
			LoadOverlay<RivalAppearsOverlay>("UIPrefabs/HUD/RivalAppearsOverlay");
		}
		
		// Zone
		LoadOverlay<NextZoneOverlay>("UIPrefabs/HUD/NextZoneOverlay");
		
		// Transformations 
		if (FeatureFlags.Transformations) {
			LoadOverlay<TransformationOverlay>("UIPrefabs/HUD/TransformationOverlay");
			LoadOverlay<TransformationEndOverlay>("UIPrefabs/HUD/TransformationEndOverlay");
		}
	}

	void LoadHUD<T>(string name) where T : BaseHUD {
		// Loads the prefab from Resources by path, adds it under the root UI's HUD, and binds it
		// to this session.
		App.Instance.RootUI.AddPrefabToHud(Resources.Load<T>(name)).Init(GameSession);
	}

	void LoadOverlay<T>(string name) where T : OverlayWidget {
		App.Instance.RootUI.AddPrefabToHud(Resources.Load<T>(name)).Init(GameSession);
	}

	private void OnPlayerSpawned(VehicleModel player) {
        // Ensure listeners are not duplicated in the event that a race is a continue
		if(!player.Health.OnDeath.HasTrigger(OnPlayerDeath))
            player.Health.OnDeath.AddListener(OnPlayerDeath);
	}

	private void OnPlayerDeath(DamageSource damageSource) {
		Logger.LogCh("Spawn", "OnPlayerDeath", damageSource.ToString());

		PangolinAnalytics.TrackRaceDeath(GameSession, damageSource);
	}

	private void PushEndGameStats() {
		// Called through OnStateChanged when the state becomes Finished.
		GameSession.Player.Stats.Add(GameSession.Settings.GamesPlayedStat, 1);

		GameSession.Player.UpdateScoreStats(GameSession.TotalScore, GameSession.Settings.ScoreStat);

		GameSession.Player.Stats.Add(StatType.DistanceTravelled, (long) GameSession.DistanceTravelled);

		GameSession.Player.Stats.Add(StatType.MetresTravelled, (long) GameSession.DistanceTravelled); // In future this should store per zone

		long travelled = GameSession.Player.Stats.Get(StatType.Distance, StatScopeType.Lifetime);
		// The predicate keeps a running maximum. With a stored 5000 and a lifetime distance of
		// 4800, nothing is written.
		GameSession.Player.Stats.Set(StatType.TotalMetresTravelled, travelled, (long current) => travelled > current ,false);

		long kills = GameSession.Player.Stats.Get(StatType.Kills, StatScopeType.THIS_RACE);
		// Same maximum rule: the best single-run kill count is updated only when this race beats
		// it.
		GameSession.Player.Stats.Set(StatType.TotalKillsInOneRun, kills, (long current) => kills > current,false);
	}
	
	/// <summary>
	/// Tracking of entities
	/// </summary>
	/// <param name="roadChunk"></param>
	void OnRoadChunkCreated(RoadChunkModel roadChunk) {
	}
	
	void OnRoadChunkDestroyed(RoadChunkModel roadChunk) {
	}
	
	void OnRoadOverlayCreated(RoadChunkModel roadChunk) {}
	
	void OnRoadOverlayDestroyed(RoadChunkModel roadChunk) {}
	
	void OnVehicleCreated(VehicleModel vehicle) {
		// Each spawned entity's controller joins both lists, and the matching destroyed callback
		// removes it from both.
		TickableEntities.Add(vehicle.Controller);
		TickableDestroyableEntities.Add(vehicle.Controller);
	}
	
	void OnVehicleDestroyed(VehicleModel vehicle) {
		TickableEntities.Remove(vehicle.Controller);
		TickableDestroyableEntities.Remove(vehicle.Controller);
	}
	
	void OnDroneCreated(DroneModel drone) {
		TickableEntities.Add(drone.Controller);
		TickableDestroyableEntities.Add(drone.Controller);
	}
	
	void OnDroneDestroyed(DroneModel drone) {
		TickableEntities.Remove(drone.Controller);
		TickableDestroyableEntities.Remove(drone.Controller);
	}
	
	void OnProjectileCreated(ProjectileModel bullet) {
		TickableEntities.Add(bullet.Controller);
		TickableDestroyableEntities.Add(bullet.Controller);
	}
	
	void OnProjectileDestroyed(ProjectileModel bullet) {
		TickableEntities.Remove(bullet.Controller);
		TickableDestroyableEntities.Remove(bullet.Controller);
	}
	
	void OnPickupCreated(PickupModel pickup) {
		TickableEntities.Add(pickup.Controller);
		TickableDestroyableEntities.Add(pickup.Controller);
	}
	
	void OnPickupDestroyed(PickupModel pickup) {
		TickableEntities.Remove(pickup.Controller);
		TickableDestroyableEntities.Remove(pickup.Controller);
	}
	
	void OnObstacleCreated(ObstacleModel obstacle) {
		TickableEntities.Add(obstacle.Controller);
		TickableDestroyableEntities.Add(obstacle.Controller);
	}
	
	void OnObstacleDestroyed(ObstacleModel obstacle) {
		TickableEntities.Remove(obstacle.Controller);
		TickableDestroyableEntities.Remove(obstacle.Controller);
	}

	#endregion

	/// <summary>
	/// Detaches the entity callbacks registered in CreateGame, which relies on GameSession being
	/// set.
	/// </summary>
	protected void OnDestroy() {
		// Unregister to tracking of entities
		GameSession.OnRoadChunkCreated.RemoveListener(OnRoadChunkCreated);
		GameSession.OnRoadChunkDestroyed.RemoveListener(OnRoadChunkDestroyed);
		GameSession.OnRoadOverlayCreated.RemoveListener(OnRoadOverlayCreated);
		GameSession.OnRoadOverlayDestroyed.RemoveListener(OnRoadOverlayDestroyed);
		GameSession.OnVehicleCreated.RemoveListener(OnVehicleCreated);
		GameSession.OnVehicleDestroyed.RemoveListener(OnVehicleDestroyed);
		GameSession.OnDroneCreated.RemoveListener(OnDroneCreated);
		GameSession.OnDroneDestroyed.RemoveListener(OnDroneDestroyed);
		GameSession.OnProjectileCreated.RemoveListener(OnProjectileCreated);			
		GameSession.OnProjectileDestroyed.RemoveListener(OnProjectileDestroyed);
		GameSession.OnPickupCreated.RemoveListener(OnPickupCreated);			
		GameSession.OnPickupDestroyed.RemoveListener(OnPickupDestroyed);
	}

	protected void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		// Draws two yellow editor guide lines from x -20 to 20, one at z 0 and one at z 1600.
		Vector3 p1 = new Vector3(-20,0,0);
		Vector3 p2 = new Vector3(20,0,0);
		Gizmos.DrawLine(p1,p2);
		
		p1.z = 1600;
		p2.z = 1600;
		Gizmos.DrawLine(p1,p2);
	}

	/// <summary>
	/// Set at the start of RunGame and cleared at its end; GamePlayingUpdate passes it to the cheat
	/// toggles.
	/// </summary>
	private BuffTemplate invulnerableTemplate;
}
