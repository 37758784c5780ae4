/*
 * Holds the state of one race session: pools and live lists for road chunks, overlays, vehicles,
 * drones, projectiles, pickups and obstacles with their controllers, and a Command fired on each
 * create and destroy so other code can mirror them. Create methods take a pooled model, initialise
 * it, list it and fire; destroy methods unlist, fire, then release, with projectiles and pickups
 * optionally queued until DestroyDeferred. The session listens to its own spawn and pickup
 * commands to track the player, transformation and boss vehicles and the premium currency on the
 * road. It also drives state changes, continues, spawn restriction checks, reward expansion and
 * time-delayed dodge awards claimed from Tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.eventbus;
using com.torvinex.pangolin;
using com.torvinex.pangolin.Model;
using com.torvinex.pangolin.Model.Profile;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.model.profile;
using com.torvinex.pangolin.util;
using UnityEngine;
using com.torvinex.pangolin.config;
using System.Collections;

public class GameSessionModel : ITickable
{
	/// <summary>
	/// Compared with the int value of upgrade and stat type fields in
	/// CheckSpawnRestrictionLoadTime; when a restriction's type equals it, that level or stat check
	/// is skipped.
	/// </summary>
	private const int InvalidId = 1000;

	/// <summary>
	/// Changed only through SetState, which rejects a change to the current value; ContinueRace
	/// moves back to Playing and StartStageEndFlow moves to StageComplete.
	/// </summary>
	public enum GameState
	{
		Invalid,
		Initialising,
		Starting,
		Playing,
		StageComplete,
		Continue,
		Missions,
		Finished,
		Interstitial,
		Terminated
	}

	/// <summary>
	/// SpawnState is public and only read here; the three Is...SpawningOrPending properties group
	/// its values into any spawn, obstacle spawn and boss spawn.
	/// </summary>
	public enum SpawnStates
	{
		None,
		ObstaclePending,
		ObstacleSpawning,
		BossPending,
		BossSpawning
	}

	public PlayerProfile Player;
	public LeagueRoomTemplate LeagueRoom;
	///<summary>
	/// Road chunk models. Remove from here to remove visuals
	///</summary>
	private readonly ModelPool<RoadChunkModel> roadChunks;
	private readonly ModelPool<RoadChunkModel> roadOverlays;
	private readonly ModelPool<VehicleModel> vehicles;
	private readonly ModelPool<ProjectileModel> projectiles;
	private readonly ModelPool<PickupModel> pickups;
	private readonly ModelPool<ObstacleModel> obstacles;
	private readonly ModelPool<DroneModel> drones;
	private readonly ModelPool<ProjectileController> projectileControllers;
	private readonly ModelPool<AIVehicleController> aiVehicleControllers;
	private readonly ModelPool<DroneController> droneControllers;
	private readonly ModelPool<PickupController> pickupControllers;
	private readonly ModelPool<ObstacleController> obstacleControllers;

	public readonly List<RoadChunkModel> RoadChunks = new List<RoadChunkModel>();
	public readonly List<RoadChunkModel> RoadOverlays = new List<RoadChunkModel>();
	public readonly List<VehicleModel> Vehicles = new List<VehicleModel>();
	public readonly List<ProjectileModel> Projectiles = new List<ProjectileModel>();
	public readonly List<PickupModel> Pickups = new List<PickupModel>();
	public readonly List<ObstacleModel> Obstacles = new List<ObstacleModel>();
	public readonly List<DroneModel> Drones = new List<DroneModel>();
	private readonly List<ProjectileModel> projectilesDestroyed = new List<ProjectileModel>(8);
	private readonly List<PickupModel> pickupsDestroyed = new List<PickupModel>(8);

	public readonly RaceSettings Settings;

	public WorldBuilderStrategy WorldBuilderStrategy;
	public AIVehicleSpawnStrategy AIVehicleSpawnStrategy;
	public PickupSpawnerStrategy PickupSpawnStrategy;
	public RivalTracker RivalTracking;
	public ScoreTracker ScoreTracking;
	public com.torvinex.pangolin.Logic.HolidayTierTracker TierTracker;
	/// <summary>
	/// Buffs active when the race began, kept as given; CheckSpawnRestrictionLoadTime tests
	/// activePlayerBuff against this array and fails when it is null.
	/// </summary>
	private PlayerBuffTemplate[] raceBeginActiveBuffs;
	/// <summary>
	/// Distinct tags of raceBeginActiveBuffs, built in the constructor; stays null when no buffs
	/// were passed, which fails any activePlayerBuffTag restriction.
	/// </summary>
	private Tag[] raceBeginActiveBuffTags;

	public IInputController InputController;

	public readonly RivalBeaten XPRival = new RivalBeaten() { EntryModel = new LeagueRoomEntryModel(new LeagueRoomEntryTO() { Clide = "XP", PlayerInfo = new LeagueRoomPlayerInfoTO() { Level = 0, Name = "XP", ProfileImage = "Icons/XP" }, Score = 0}) , XP = 0 };
	public readonly List<RivalBeaten> RivalsBeaten = new List<RivalBeaten>();

	public float EnemyPowerMultiplier = 1;
	public float SpeedDifficultyMultiplier = 1;

	public float NextZoneTraveller;
	public float DistanceTravelled;
	public float DeltaTravelledAccumulator;

	//this is used to adjust the Distance Modifier based on the vehicle buffs this session; for example the bot will be harder
	//if we are using an upgraded vehicle and post game iaps
	public float BuffDifficultyBonus = 0;
	//multiplier applied to the combined difficulty, defaults to 1
	public float BuffDifficultyModifier = 1;

	/// <summary>
	/// The combination of speed- and buff-difficulties.
	/// </summary>
	public float FinalDifficultyModifier { get { return (SpeedDifficultyMultiplier + BuffDifficultyBonus) * BuffDifficultyModifier;  } }

	private ZoneTemplate activeZoneTemplate;
	public ZoneTemplate ActiveZoneTemplate { get { return activeZoneTemplate; } set { activeZoneTemplate = value; } }
	/// <summary>
	/// Throws a NullReferenceException if read before ActiveZoneTemplate is set.
	/// </summary>
	public ZoneFaunaTemplate ActiveZoneFauna { get { return ActiveZoneTemplate.Fauna; } }
	public VehicleTemplate[] ActiveZoneFaunaFilteredEnemies { get; private set; }
	public RoadChunkTemplate LastRoadChunkTemplate { get; set; }
	/// <summary>
	/// Raised only by a ContinueRace with OpTypes.Real; it also indexes the continue cost table and
	/// is compared with Settings.MaxContinues.
	/// </summary>
	public int ContinueCount { get; private set; }
	/// <summary>
	/// Sum of the amount of each continue cost paid in this session.
	/// </summary>
	public int PremiumSpent { get; private set; }

	public bool LeaguePromotionBossDefeated = false;
	public bool IsLeaguePromotionBoss { get; set; }
    /// <summary>
    /// Starts from the player's saved flag in the constructor and is set true by BossDefeated for a
    /// league promotion boss; LeagueBossKilledThisSession is set only by that defeat.
    /// </summary>
    public bool LeagueBossKilled { get; private set; }
    public bool LeagueBossKilledThisSession { get; private set; }

    /// <summary>
    /// stores the strenght of all enemies in the behaviour system
    /// </summary>
    public float EnemyDifficultyScaling = 1;
	public float SpeedDifficultyScaling = 1;
	public float VehicleWeightingScale = 1;
	public int BossSpawnCount = 0;

	public string LastObstacleSpawned = "none";
	public float LastObstacleSpawnTime = 0.0f;
	public SpawnStates SpawnState = SpawnStates.None;
	public bool IsSpawningOrPending { get { return SpawnState != SpawnStates.None; } }
	public bool IsObstacleSpawningOrPending { get { return SpawnState == SpawnStates.ObstaclePending || SpawnState == SpawnStates.ObstacleSpawning; } }
	public bool IsBossSpawningOrPending { get { return SpawnState == SpawnStates.BossPending || SpawnState == SpawnStates.BossSpawning; } }
	/// <summary>
	/// One flag per lane index 0 to 4; this class only allocates the array.
	/// </summary>
	public bool[] LaneVehicleDisable = new bool[5];

    /// <summary>
    /// Starts as Invalid so the constructor's SetState(Initialising) counts as a change and fires
    /// its events.
    /// </summary>
    private GameState _State = GameState.Invalid;

	public GameState State { get { return this._State; } }

    /// <summary>
    /// Collects resources earned in this session on its own EventBus, not the player's;
    /// TransformationDestroyed adds bonus cash here.
    /// </summary>
    public ResourcesCollection SessionResources = new ResourcesCollection(new EventBus());
    /// <summary>
    /// Net premium currency of pickups now on the road: PickupDelta adds on create and subtracts on
    /// destroy, and CheckPickupRestriction adds it to the amount already collected.
    /// </summary>
    private int PremiumCurrencyInPlay;

	public readonly Command<VehicleModel> OnPlayerSpawned = new Command<VehicleModel>();
	public readonly Command<VehicleModel> OnTransformationSpawned = new Command<VehicleModel>();
	public readonly Command<VehicleModel> OnTransformationDestroyed = new Command<VehicleModel>();

	public readonly Command<VehicleModel> OnBossSpawned = new Command<VehicleModel>();
	public readonly Command<VehicleModel> OnBossDefeated = new Command<VehicleModel>();

	public readonly Command<DodgeTracker> OnPlayerDodged = new Command<DodgeTracker>();

	/// <summary>
	/// Earliest time at which CheckDodgeProgress next needs to scan; the scan sets it to
	/// float.MaxValue, then lowers it to the soonest unclaimed tracker time.
	/// </summary>
	private float NextDodgeTime;
	/// <summary>
	/// Count of trackers neither claimed nor collided; CheckDodgeProgress does nothing while it is
	/// zero.
	/// </summary>
	private int PendingDodges;
	/// <summary>
	/// DodgeTracker is a struct, so a change to a copy read from DodgeTracking takes effect only
	/// once the copy is written back under its key.
	/// </summary>
	public struct DodgeTracker
	{
		public StatType DodgedStat;

		public bool HasCollided;
		public bool HasClaimed;

		public Vector3 Position;
		public float Time;
	}

	/// <summary>
	/// One tracker per dodgeable InstanceId; entries stay after being claimed or collided, so
	/// AwardDodge ignores a second award for the same id.
	/// </summary>
	private readonly Dictionary<UInt32, DodgeTracker> DodgeTracking = new Dictionary<uint, DodgeTracker>();
	/// <summary>
	/// Holds updated trackers during the scan in CheckDodgeProgress, because assigning to the
	/// dictionary inside its own foreach would throw; reused and cleared every scan.
	/// </summary>
	private List<KeyValuePair<UInt32, DodgeTracker>> tempDodgeableUpdates = new List<KeyValuePair<UInt32, DodgeTracker>>();

	/// <summary>
	/// Fired by SetState after _State changes and before the player's event bus gets
	/// GameStateChange.
	/// </summary>
	public readonly Command<GameState> OnStateChanged = new Command<GameState>();
	public readonly Command OnScreenFlash = new Command();


	#region Pool Commands

	public readonly Command<RoadChunkModel> OnRoadChunkCreated = new Command<RoadChunkModel>();
	public readonly Command<RoadChunkModel> OnRoadChunkDestroyed = new Command<RoadChunkModel>();
	public readonly Command<RoadChunkModel> OnRoadOverlayCreated = new Command<RoadChunkModel>();
	public readonly Command<RoadChunkModel> OnRoadOverlayDestroyed = new Command<RoadChunkModel>();

	public readonly Command<VehicleModel> OnVehicleCreated = new Command<VehicleModel>();
	public readonly Command<VehicleModel> OnVehicleDestroyed = new Command<VehicleModel>();
	public readonly Command<DroneModel> OnDroneCreated = new Command<DroneModel>();
	public readonly Command<DroneModel> OnDroneDestroyed = new Command<DroneModel>();
	public readonly Command<ProjectileModel> OnProjectileCreated = new Command<ProjectileModel>();
	public readonly Command<ProjectileModel> OnProjectileDestroyed = new Command<ProjectileModel>();
	public readonly Command<PickupModel> OnPickupCreated = new Command<PickupModel>();
	public readonly Command<PickupModel> OnPickupDestroyed = new Command<PickupModel>();
	public readonly Command<ObstacleModel> OnObstacleCreated = new Command<ObstacleModel>();
	public readonly Command<ObstacleModel> OnObstacleDestroyed = new Command<ObstacleModel>();

	#endregion


	#region Collision Commands

	/// <summary>
	/// Payload of the four collision commands; First is the bullet, obstacle, pickup or first
	/// vehicle, and Second the vehicle it struck.
	/// </summary>
	public struct CollisionEvent
	{
		public ICollidable First;
		public ICollidable Second;
		public Vector3 Point;

		public CollisionEvent(ICollidable first, ICollidable second, Vector3 point)
		{
			First = first;
			Second = second;
			Point = point;
		}
	}

	public readonly Command<CollisionEvent> OnBulletHitsVehicle = new Command<CollisionEvent>();
	public readonly Command<CollisionEvent> OnVehicleHitsVehicle = new Command<CollisionEvent>();
	public readonly Command<CollisionEvent> OnObstacleHitsVehicle = new Command<CollisionEvent>();
	public readonly Command<CollisionEvent> OnPickupHitsVehicle = new Command<CollisionEvent>();

	#endregion


	/// <summary>
	/// Player must not be null, since its stats and event bus are used before anything else; the
	/// pools and listeners are set up before the constructor returns, so create methods and spawn
	/// commands work on the new session at once.
	/// </summary>
	public GameSessionModel(PlayerProfile player, PlayerBuffTemplate[] raceBeginActiveBuffs, RaceSettings raceSetting)
	{
		this.Player = player;
		// Stats read for this race alone (THIS_RACE) count from zero again in each new race.
		player.Stats.RemoveScope(StatScopeType.THIS_RACE);
		player.Stats.AddScope(StatScopeType.THIS_RACE);
		// OnStateChanged has no listeners yet, since none can be added before the constructor
		// returns; only subscribers on the player's event bus see this Initialising change.
		this.SetState( GameState.Initialising);

		this.raceBeginActiveBuffs = raceBeginActiveBuffs;


		// Counters captured by the lambdas below; pools sharing a generator draw from one
		// sequence, so ids start at 1 and never repeat across vehicles, projectiles, pickups and
		// obstacles, across road chunks and overlays, or among controllers, while drones count on
		// their own.
		uint roadId = 0;
		uint droneId = 0;
		uint collidableId = 0;
		uint controllerId = 0;
		System.Func<uint> nextRoadId = () => ++roadId;
		System.Func<uint> nextDroneId = () => ++droneId;
		System.Func<uint> nextCollidableId = () => ++collidableId;
		System.Func<uint> nextControllerId = () => ++controllerId;

		    drones = new ModelPool<DroneModel>(8, nextDroneId);
		  obstacles = new ModelPool<ObstacleModel>(16, nextCollidableId);
		   pickups = new ModelPool<PickupModel>(64, nextCollidableId);
		projectiles = new ModelPool<ProjectileModel>(128, nextCollidableId);
		   vehicles = new ModelPool<VehicleModel>(32, nextCollidableId);
		roadOverlays = new ModelPool<RoadChunkModel>(8, nextRoadId);
		  roadChunks = new ModelPool<RoadChunkModel>(8, nextRoadId);

		  obstacleControllers = new ModelPool<ObstacleController>(16, nextControllerId);
		   pickupControllers = new ModelPool<PickupController>(16, nextControllerId);
		    droneControllers = new ModelPool<DroneController>(16, nextControllerId);
		aiVehicleControllers = new ModelPool<AIVehicleController>(16, nextControllerId);
		projectileControllers = new ModelPool<ProjectileController>(128, nextControllerId);

        if (raceBeginActiveBuffs != null)
		{
			// Distinct drops duplicate tags when several buffs share one.
			raceBeginActiveBuffTags = raceBeginActiveBuffs.Select(b => b.Tag).Distinct().ToArray();
		}

		this.Settings = raceSetting;
		// LeagueRoom is left null when the settings do not use a league room.
		if (this.Settings.UseLeagueRoom)
		{
			this.LeagueRoom = GameConfigHandler.Instance.GetLeagueRoom(this.Player);

		}
		this.ContinueCount = 0;
		this.LeagueBossKilled = player.LeagueBossKilled;

		// A fresh Guid for each session.
		RaceID = Guid.NewGuid();

		// The session listens to its own commands, so PlayerVehicle, TransformationVehicle,
		// BossVehicle and the premium counter follow any Fire of these commands, whoever sends it,
		// alongside outside listeners.
		this.OnPlayerSpawned.AddListener(this.PlayerSpawned);
		this.OnTransformationSpawned.AddListener(this.TransformationSpawned);
		this.OnTransformationDestroyed.AddListener(this.TransformationDestroyed);

		this.OnBossSpawned.AddListener(this.BossSpawned);
		this.OnBossDefeated.AddListener(this.BossDefeated);

		this.OnPickupCreated.AddListener(PickupCreated);
		this.OnPickupDestroyed.AddListener(PickupDestroyed);
	}

	void PickupCreated(PickupModel pickup)
	{
		PickupDelta(pickup, 1);
	}


	void PickupDestroyed(PickupModel pickup)
	{
		PickupDelta(pickup, -1);
	}

	/// <summary>
	/// Shared by the created and destroyed listeners with sign +1 or -1. It ignores a null pickup,
	/// definition or level item and counts only Currency resources; a pickup whose current level
	/// item gives 5 Currency adds 5 when created and removes 5 when destroyed.
	/// </summary>
	void PickupDelta(PickupModel pickup, int sign)
	{
		if (pickup == null)
		{
			return;
		}
		if (pickup.Definition == null)
		{
			return;
		}

		var item = GetPickupItem(pickup.Definition);
		if (item == null || item.resource == null)
		{
			return;
		}

		if (item.resource.type == ResourceType.Currency)
		{
			PremiumCurrencyInPlay += item.resource.amount * sign;
		}
	}

	public Guid RaceID { get; private set; }
	public VehicleModel PlayerVehicle { get; private set; }
	public VehicleModel TransformationVehicle { get; private set; }
	/// <summary>
	/// The transformation wins while one is active, else the player vehicle; buffs, ScreenWipe
	/// teams and GetScaledHealth all read this.
	/// </summary>
	public VehicleModel ActiveVehicle { get { return TransformationVehicle ?? PlayerVehicle; } }

	public VehicleModel BossVehicle { get; private set; }


	public long TotalScore
	{
		get { return ScoreTracking.TotalScore; }
	}

	public float StartTime { get; set; }
	public float DriveTime { get; set; }


	///<summary>
	/// Query number of active enemies
	///</summary>
	public int ActiveEnemies
	{
		get
		{
			// Assumes the player vehicle is in Vehicles; with 6 vehicles and a transformation
			// active this gives 6 - 1 - 1 = 4, and a live boss counts among them.
			int count = this.Vehicles.Count - 1; //discount the active vehicle
			count -= TransformationVehicle != null ? 1 : 0; //discount the transformation, if one is active

			return count;
		}
	}

	/// <summary>
	/// Calculates the XP for winning against a rival.
	/// </summary>
	public static int GetFinalXP(int amount, int playerLevel, int rivalLevel)
	{
		// Entry 0 is the default whatever its own levelDifferential; the scan from 1 takes each
		// entry whose levelDifferential is met and stops at the first not met, so entries from 1
		// on must be sorted ascending. With entries 1 to 3 at -5, 0, 3 and modifiers 0.5, 1, 1.5,
		// player 10 against rival 14 gives 4, passes all three, and 100 XP becomes 150.
		var levelDifferential = rivalLevel - playerLevel;
		var differentials = GameConfigHandler.Instance.BalanceConstants.XPBalanceTable;

		//Set it to the first value in the list. this is the default multiplier
		var differential = differentials[0];
		for (int i = 1; i < differentials.Length; i++)
		{
			//Find the highest differential we satisfy
			if (levelDifferential >= differentials[i].levelDifferential)
			{
				differential = differentials[i];
			}
			else
			{
				break;
			}
		}

		// Rounded to a whole number, so a small amount with a low modifier can come out as 0.
		var xpToAward = Mathf.RoundToInt(differential.xpModifier * amount);

		Debug.LogFormat("{0} xp received, level difference is {1} ({4} vs {5}), multiplier is {2:0.0} so final is {3} xp", amount, levelDifferential, differential.xpModifier, xpToAward, playerLevel, rivalLevel);

		return xpToAward;
	}


    /// <summary>
    /// Setting the current state again is logged as an error and ignored, so no event fires.
    /// Otherwise _State is updated first so listeners reading State see the new value, then
    /// OnStateChanged fires, then GameStateChange with old and new state goes to the player's event
    /// bus.
    /// </summary>
    public void SetState(GameState value)
	{
        var oldState = this._State;
        if (value == this._State)
		{
            Logger.ErrorCh(Logger.Channels.Game,
				"Invalid game state change from", oldState, "to", value);
			return;
		}

		this._State = value;

		this.OnStateChanged.Fire(this._State);

		this.Player.EventBus.Fire(new com.torvinex.pangolin.events.GameStateChange() { gameSessionModel = this, oldState = oldState, newState = value});
	}

	///<summary>
	/// Create road chunk model object
	///</summary>
	public RoadChunkModel CreateRoadChunkModel(ZoneTemplate zone, RoadChunkTemplate chunk, float distance, bool isTransition)
	{
		// The pooled model gets zone, template, distance and the template's position, initialises
		// against this session, and joins RoadChunks before the command fires so listeners find it
		// in the list.
		RoadChunkModel model = roadChunks.GetOrCreate();

		model.Zone = zone;
		model.Template = chunk;

		model.Runner.Distance = distance;
		model.Runner.Position = chunk.position;

		model.IsTransition = isTransition;

		model.Init(this);

		RoadChunks.Add(model);
		OnRoadChunkCreated.Fire(model);

		return model;
	}

	///<summary>
	/// Destroy road chunk model object
	/// NOTE: pools manage this
	///</summary>
	public void DestroyRoadChunkModel(RoadChunkModel model)
	{
		// Removed and announced before release, so listeners still get the model before the pool
		// can hand it out again.
		RoadChunks.Remove(model);
		OnRoadChunkDestroyed.Fire(model);
		roadChunks.Release(model);
	}


	///<summary>
	/// Create road Overlay model object
	///</summary>
	public RoadChunkModel CreateRoadOverlayModel(RoadChunkTemplate template, float distance)
	{
		// Unlike road chunks, overlays get no zone, transition flag or Init call; only template,
		// distance and position are set on the pooled model.
		RoadChunkModel model = roadOverlays.GetOrCreate();

		model.Template = template;
		model.Runner.Distance = distance;
		model.Runner.Position = template.position;

		RoadOverlays.Add(model);
		OnRoadOverlayCreated.Fire(model);

		return model;
	}

	///<summary>
	/// Destroy road Overlay model object
	/// NOTE: pools manage this
	///</summary>
	public void DestroyRoadOverlayModel(RoadChunkModel model)
	{
		// Same order as DestroyRoadChunkModel: unlist, announce, then release.
		RoadOverlays.Remove(model);
		OnRoadOverlayDestroyed.Fire(model);
		roadOverlays.Release(model);
	}





	/// <summary>
	/// Needs ActiveVehicle to be set. Does nothing if the player is already transformed, the
	/// template is null or the garage has no profile for it. The current vehicle gets the global
	/// invulnerable buff first; the new model starts at template health with no armour bonus, at
	/// distance and position 0 on the Friendly team, and firing OnTransformationSpawned makes it
	/// ActiveVehicle through TransformationSpawned.
	/// </summary>
	internal void SpawnTransformation(VehicleTemplate transformation)
	{
		if (ActiveVehicle.IsTransformation)
		{
			return;
		}

		if (transformation == null)
		{
			return;
		}

		var playerProfile = Player.Garage.GetVehicleTo(transformation);
		if (playerProfile == null)
		{
			return;
		}

		ActiveVehicle.Buffs.AddBuff(GameConfigHandler.Instance.Data.GlobalConfig.InvulnerableBuff);

        Logger.LogCh(Logger.Channels.Game, "Spawn transformation", transformation.id);

		// Created as a player vehicle, so it gets its own PlayerVehicleController reading
		// InputController and joins Vehicles.
		var model = CreateVehicleModel(true, true, playerProfile as VehicleProfileTO);

		int health = model.Template.health;
		model.Health.CurrentHealth = health;
		model.Health.MaxHealth = health;

		model.Runner.Distance = 0;
		model.Runner.Position = 0;

		model.Team = Teams.Friendly;

		OnTransformationSpawned.Fire(model);
	}

	/// <summary>
	/// Schedules a dodge stat for dodgeAwardDelay seconds from now; a second call for an id already
	/// tracked, whether pending, claimed or collided, is ignored. NextDodgeTime is only lowered
	/// here, so an earlier award pulls the next scan forward while a later one is found by the scan
	/// that follows.
	/// </summary>
	internal void AwardDodge(IDodgeable other, StatType dodgedStat, float dodgeAwardDelay, Vector3 position)
	{
		if (DodgeTracking.ContainsKey(other.InstanceId))
		{
			return;
		}

		var time = Time.time + dodgeAwardDelay;
		if (time < NextDodgeTime)
		{
			NextDodgeTime = time;
		}

		DodgeTracking[other.InstanceId] = new DodgeTracker()
		{
			DodgedStat = dodgedStat,
			HasCollided = false,
			HasClaimed = false,
			Position = position,
			Time = time
		};

		PendingDodges++;
	}

	/// <summary>
	/// Marks a tracked dodge as collided so CheckDodgeProgress never claims it; unknown ids are
	/// ignored, and the flag is set even on a tracker already claimed.
	/// </summary>
	internal void UnawardDodge(IDodgeable other)
	{
		if (!DodgeTracking.ContainsKey(other.InstanceId))
		{
			return;
		}
		var tracker = DodgeTracking[other.InstanceId];
		// Only a tracker still waiting leaves the pending count; one claimed or already collided
		// has left it.
		if (!tracker.HasCollided && !tracker.HasClaimed)
		{
			PendingDodges--;
		}
		tracker.HasCollided = true;
		DodgeTracking[other.InstanceId] = tracker;
	}

	/// <summary>
	/// Runs from Tick and scans only while the player vehicle exists, is active and alive, a dodge
	/// is pending and NextDodgeTime has passed. Each due tracker adds 1 to its stat, is marked
	/// claimed, fires OnPlayerDodged and leaves the pending count; each not yet due can lower
	/// NextDodgeTime. With trackers due at 10.0 and 12.5, a scan at 11.0 claims the first and sets
	/// the next scan to 12.5.
	/// </summary>
	void CheckDodgeProgress()
	{
		if (PlayerVehicle != null
			&& PlayerVehicle.IsActive
			&& PlayerVehicle.Health.IsAlive
			&& PendingDodges > 0
			&& Time.time >= NextDodgeTime)
		{
			// Reset high so the loop can lower it to the soonest tracker still waiting; if none
			// wait it stays at MaxValue until AwardDodge lowers it.
			NextDodgeTime = float.MaxValue;

			foreach (var kv in DodgeTracking)
			{
				var tracker = kv.Value;
				if (tracker.HasCollided || tracker.HasClaimed)
				{
					continue;
				}

				if (Time.time >= tracker.Time)
				{
					Player.Stats.Add(tracker.DodgedStat, 1, null);
					tracker.HasClaimed = true;
					tempDodgeableUpdates.Add(new KeyValuePair<uint, DodgeTracker>(kv.Key, tracker));
					OnPlayerDodged.Fire(tracker);
					PendingDodges--;
				}
				else if (tracker.Time < NextDodgeTime)
				{
					NextDodgeTime = tracker.Time;
				}
			}

			// Written back only after the loop, since changing DodgeTracking while enumerating it
			// would throw.
			foreach (var kv in tempDodgeableUpdates)
			{
				DodgeTracking[kv.Key] = kv.Value;
			}
			tempDodgeableUpdates.Clear();
		}
	}

	/// <summary>
	/// Uses the race's fixed PlayerVehicle when the settings give one, else the garage's current
	/// vehicle. Health is the template's plus the armour level bonus, and a level outside
	/// armorLevels adds 0; health 100, armour level 2 and armorLevels [0, 10, 25] give 125.
	/// ContinueRace also calls this to respawn.
	/// </summary>
	internal void SpawnPlayer()
	{
		VehicleModel model = CreateVehicleModel(true, false, Settings.PlayerVehicle != null ? Settings.PlayerVehicle : Player.Garage.CurrentVehicle);
		int health = model.Template.health;
		if (model.Template.levelSystem != null)
		{
			int armorLevel = model.GetUpgradeLevel(model.Template.levelSystem.armorUpgrade);
			int armorIncrease = armorLevel >= 0 && armorLevel < model.Template.levelSystem.armorLevels.Length ? model.Template.levelSystem.armorLevels[armorLevel] : 0;
			health += (int)armorIncrease;
		}

		model.Health.CurrentHealth = health;
		model.Health.MaxHealth = health;

		model.Runner.Distance = 0;
		model.Runner.Position = 0;

		model.Team = Teams.Friendly;

		// Runs PlayerSpawned, which releases any earlier player model to the pool and makes this
		// one PlayerVehicle before the score buff is added.
		OnPlayerSpawned.Fire(model);

		// The buff lasts until the player is hit and carries the league room entry's multiplier as
		// scoreModifier, or 1 when the player has no entry.
		var rivalTemplate = GameConfigHandler.Instance.GetLeagueRoomEntry(Player);
		var buff = new BuffTemplate();
		buff.lifeTimeType = BuffLifetimeType.UntilPlayerHit;
		buff.scoreModifier = rivalTemplate != null ? rivalTemplate.multiplier : 1;
		model.Buffs.AddBuff(buff);
	}

	/// <summary>
	/// Picks the level item for the pickup's upgrade level from the session's upgrade source;
	/// returns null when the template has no levels, the level is past the end or that slot is
	/// null.
	/// </summary>
	private PickupProgressionItem GetPickupItem(PickupTemplate template)
	{
		var currentLevel = this.GetUpgradeLevel(template.upgradeRef);

		if (template.pickupLevels.Length > 0 && currentLevel < template.pickupLevels.Length && template.pickupLevels[currentLevel] != null)
		{
			var pickupItem = template.pickupLevels[currentLevel];
			return pickupItem;
		}

		return null;
	}

	/// <summary>
	/// Settings.UpgradeLevels, when present, replaces the player's own upgrades for the whole
	/// session; IsUpgradeUnlocked follows the same rule.
	/// </summary>
	internal int GetUpgradeLevel(UpgradeType upgradeType)
	{
		if (this.Settings.UpgradeLevels != null)
		{
			return PlayerItemUpgrades.GetUpgradeLevel(this.Settings.UpgradeLevels, upgradeType);
		}
		else
		{
			return this.Player.ItemUpgrades.GetUpgradeLevel(upgradeType);
		}
	}

	/// <summary>
	/// Refuses a Currency pickup that would push premium above MaxPremiumPerRace, counting what is
	/// on the road and the PremiumCollected stat. With max 10, 4 on the road and 5 collected, an
	/// item of 2 gives 11 and is refused, while an item of 1 gives exactly 10 and passes. Pickups
	/// with no level item or resource always pass.
	/// </summary>
	public bool CheckPickupRestriction(PickupTemplate selectedItem)
	{
		bool isUnlocked = true;
		PickupProgressionItem item = GetPickupItem(selectedItem);
		if (item != null && item.resource != null)
		{
			if (item.resource.type == ResourceType.Currency)
			{
				int max = GameConfigHandler.Instance.GlobalConfig.MaxPremiumPerRace;
				long playerTotal = PremiumCurrencyInPlay + item.resource.amount + Player.Stats.Get(StatType.PremiumCollected);
				if (playerTotal > max)
				{
					isUnlocked = false;
				}
			}
			// Holiday fuel lies on the road of holiday races only.
			if (item.resource.type == ResourceType._holidayFuelPickup && Settings.HolidayConfig == null)
			{
				isUnlocked = false;
			}
		}
		return isUnlocked;
	}

	/// <summary>
	/// A null restriction passes; otherwise each field that is set must pass and the first failure
	/// returns false. These checks read player progress, upgrades, session stats, race-start buffs
	/// and the player vehicle's template, not the objects on the road, which
	/// CheckSpawnRestrictionRuntime handles.
	/// </summary>
	public bool CheckSpawnRestrictionLoadTime(SpawnRestriction restriction)
	{
		if (restriction != null)
		{
			// At least one listed mission must be active and incomplete; null entries are skipped,
			// so a list of only nulls fails.
			if (restriction.activeMissions != null && restriction.activeMissions.Length > 0)
			{
				bool foundValid = false;
				for (int i = 0; i < restriction.activeMissions.Length; i++)
				{
					var mission = restriction.activeMissions[i];
					if (mission != null)
					{
						var missionEntry = Player.Missions.GetActiveMission(mission.id);
						if (missionEntry != null && !missionEntry.Entry.Complete)
						{
							foundValid = true;
							break;
						}
					}
				}

				if (!foundValid)
				{
					return false;
				}
			}

			if (restriction.activeEvent != null)
			{
				// GetActiveEvent returns null when events are disabled for this race, so an event
				// restriction then always fails.
				if (GetActiveEvent() == null || GetActiveEvent().ActiveEvent != restriction.activeEvent.id)
				{
					return false;
				}
			}

			if (restriction.playerLevel > 0)
			{
				// Fails when the player's level is above restriction.playerLevel; a value of 5
				// passes players at level 5 or below.
				if (restriction.playerLevel < Player.Resources.Level)
				{
					return false;
				}
			}

			if (restriction.playerVehicleLevel > 0)
			{
				// Accepts a restriction value within half a level of the vehicle's template level:
				// template level 3 accepts 2.5 to 3.5. PlayerVehicle must be set when this field
				// is used.
				float min = PlayerVehicle.Template.level - .5f;
				float max = PlayerVehicle.Template.level + .5f;

				if (restriction.playerVehicleLevel < min || restriction.playerVehicleLevel > max)
				{
					return false;
				}
			}

			if (restriction.playerUpgradeUnlocked)
			{
				if (!IsUpgradeUnlocked(restriction.playerUpgradeType))
				{
					return false;
				}
			}

			if (restriction.playerUpgradeLevel > 0)
			{
				// The level check is skipped when the type equals InvalidId, even though
				// playerUpgradeLevel is set.
				if ((int)restriction.playerUpgradeType != InvalidId)
				{
					int playerLevel = GetUpgradeLevel(restriction.playerUpgradeType);
					if (playerLevel < restriction.playerUpgradeLevel)
					{
						return false;
					}
				}
			}

			if (restriction.playerVehicleUpgradeUnlocked)
			{
				if (!PlayerVehicle.Definition.IsUpgradeUnlocked(restriction.playerVehicleUpgradeType))
				{
					return false;
				}
			}

			if (restriction.playerVehicleUpgradeLevel > 0)
			{
				if ((int)restriction.playerVehicleUpgradeType != InvalidId)
				{
					int playerLevel = PlayerVehicle.Definition.GetUpgradeLevel(restriction.playerVehicleUpgradeType);
					if (playerLevel < restriction.playerVehicleUpgradeLevel)
					{
						return false;
					}
				}
			}

			if (restriction.dronesUnlocked > 0)
			{
				// Drone, transformation and generic stat thresholds read the Session scope, not
				// THIS_RACE.
				long playerAmount = Player.Stats.Get(StatType.DronesUnlocked, StatScopeType.Session);
				if (playerAmount < restriction.dronesUnlocked)
				{
					return false;
				}
			}

			if (restriction.transformationsUnlocked > 0)
			{
				long playerAmount = Player.Stats.Get(StatType.TransformationsUnlocked, StatScopeType.Session);
				if (playerAmount < restriction.transformationsUnlocked)
				{
					return false;
				}
			}

			// The stat check needs both a type other than InvalidId and a positive amount.
			if ((int)restriction.statType != InvalidId)
			{
				if (restriction.statAmount > 0)
				{
					long playerAmount = Player.Stats.Get(restriction.statType, StatScopeType.Session);
					if (playerAmount < restriction.statAmount)
					{
						return false;
					}
				}
			}

			if (restriction.activePlayerBuff != null)
			{
				// Uses the buffs passed to the constructor, so buffs gained during the race do not
				// count.
				if (this.raceBeginActiveBuffs == null || !this.raceBeginActiveBuffs.Contains(restriction.activePlayerBuff))
				{
					return false;
				}
			}

			if (restriction.activePlayerBuffTag != null)
			{
				if (this.raceBeginActiveBuffTags == null || !this.raceBeginActiveBuffTags.Contains(restriction.activePlayerBuffTag))
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Null when the race settings disable events, otherwise the player's active event, which can
	/// itself be null.
	/// </summary>
	internal EventEntryTO GetActiveEvent()
	{
		if (!this.Settings.EventEnabled)
		{
			return null;
		}

		return this.Player.Events.ActiveEvent;
	}

	private bool IsUpgradeUnlocked(UpgradeType upgradeType)
	{
		if (this.Settings.UpgradeLevels != null)
		{
			return PlayerItemUpgrades.IsUpgradeUnlocked(this.Settings.UpgradeLevels, upgradeType);
		}
		else
		{
			return this.Player.ItemUpgrades.IsUpgradeUnlocked(upgradeType);
		}
	}

	/// <summary>
	/// Checks live state just before a spawn: how many vehicles of one template are on the road and
	/// whether an event mission is open. A null restriction passes.
	/// </summary>
	public bool CheckSpawnRestrictionRuntime(SpawnRestriction restriction)
	{
		if (restriction != null)
		{
			if (restriction.maxActiveVehicleTemplate != null)
			{
				// Counts down once per vehicle with the template id and fails when the count
				// reaches zero, so the spawn passes only while fewer than maxActiveVehicle such
				// vehicles exist; with 2, the second match fails, and a max of 0 or less fails at
				// the first match.
				long max = restriction.maxActiveVehicle;
				for (int i = 0; i < Vehicles.Count; i++)
				{
					var vehicle = Vehicles[i];
					if (vehicle.Template.id == restriction.maxActiveVehicleTemplate_id)
					{
						if (--max <= 0)
						{
							return false;
						}
					}
				}
			}

			var activeMission = GetActiveEventMission();
			// With anyEventMission set, fails when events are disabled, no event mission is active
			// or it is complete.
			if (restriction.anyEventMission)
			{
				if (activeMission == null || activeMission.Entry.Complete)
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Later continues reuse the last cost: with three entries, continue counts 2, 3 and 5 all use
	/// index 2.
	/// </summary>
	public Resource GetCurrentContinueCost()
	{
		var costs = GameConfigHandler.Instance.BalanceConstants.ContinueCosts;
		return costs[Mathf.Min(ContinueCount, costs.Length - 1)];
	}

	/// <summary>
	/// This function will return false if the next continue would
	/// exceed the maximum allowable continues.
	/// </summary>
	public bool PermittedMoreContinues()
	{
		// A negative MaxContinues means no limit; with 2, continue counts 0 and 1 pass and 2
		// fails.
		return Settings.MaxContinues < 0 || ContinueCount < Settings.MaxContinues;
	}

	public enum ContinueRaceResult
	{
		Success = 0,
		Error_InvalidCost,
		Error_CantAfford,
		Error_AtLimitOfContinues
	}

	/// <summary>
	/// Checks run in order: a null cost, the continue limit, then affordability, and the first
	/// failure is returned. With any OpTypes other than Real it only validates and returns Success
	/// without spending or changing anything.
	/// </summary>
	public ContinueRaceResult ContinueRace(OpTypes opTypes = OpTypes.Real)
	{
		var cost = GetCurrentContinueCost();
		if (cost == null)
		{
			return ContinueRaceResult.Error_InvalidCost;
		}

		if (!PermittedMoreContinues())
		{
			return ContinueRaceResult.Error_AtLimitOfContinues;
		}

		if (!Player.Resources.CanAfford(cost))
		{
			return ContinueRaceResult.Error_CantAfford;
		}
		else if (opTypes == OpTypes.Real)
		{
			// Spends and counts first, then respawns the player, adds the continue buff when
			// configured, wipes enemy projectiles, non-boss vehicles and obstacles with piercing
			// kills, cuts enemy difficulty scaling by a fifth each time (1 becomes 0.8, then 0.64)
			// and returns to Playing.
			Player.Resources.Spend(cost, RewardTerminal.RaceContinue);
			ContinueCount++;
			PremiumSpent += cost.amount;

			SpawnPlayer();
			var beingVul = GameConfigHandler.Instance.Data.GlobalConfig.ContinueBuff;
			if (beingVul != null)
			{
				ActiveVehicle.Buffs.AddBuff(beingVul);
			}
			ScreenWipe(ActiveVehicle, true);
			EnemyDifficultyScaling *= 0.8f;
			SetState(GameState.Playing);
		}

		return ContinueRaceResult.Success;
	}

	/// <summary>
	/// Clear all of the objects 
	/// </summary>
	public void ScreenWipe(VehicleModel model, bool piercing)
	{
		//clear projectiles
		for (int i = Projectiles.Count - 1; i >= 0; i--)
		{
			// All loops run backwards because each destroy removes the item from the list being
			// walked; projectiles of other teams are released at once rather than deferred.
			if (Projectiles[i].Team != model.Team)
			{
				DestroyProjectileModel(Projectiles[i], false);
			}
		}

		//clear enemies
		for (int i = Vehicles.Count - 1; i >= 0; i--)
		{
			//skip vehicles on the same team, which includes the player
			VehicleModel vehicle = Vehicles[i];
			if (vehicle.Team == model.Team)
			{
				continue;
			}

			//the boss is never wiped
			if (vehicle == BossVehicle)
			{
				continue;
			}

			// A vehicle still alive after the kill is left in place.
			vehicle.Health.Kill(new DamageSource(), piercing);
			if (!vehicle.Health.IsAlive)
			{
				DestroyVehicleModel(Vehicles[i]);
			}
		}

		// Obstacles follow the same team rule, with no boss exception.
		for (int i = Obstacles.Count - 1; i >= 0; i--)
		{
			ObstacleModel vehicle = Obstacles[i];
			if (vehicle.Team == model.Team)
			{
				continue;
			}

			vehicle.Health.Kill(new DamageSource(), piercing);
			if (!vehicle.Health.IsAlive)
			{
				DestroyObstacleModel(Obstacles[i]);
			}
		}
	}

	/// <summary>
	/// DestroyVehicleModel also fires this with the current PlayerVehicle when a transformation
	/// ends; then nothing is released and only the Transformation mission tag goes. A different
	/// model replaces the old one, which is returned to the pool here because DestroyVehicleModel
	/// never releases the player vehicle.
	/// </summary>
	public void PlayerSpawned(VehicleModel model)
	{
		if (PlayerVehicle != model)
		{
			if (PlayerVehicle != null)
			{
				this.vehicles.Release(PlayerVehicle);
			}
			PlayerVehicle = model;
		}
		Player.MissionTags.RemoveTag(MissionTagType.Transformation);
	}

	/// <summary>
	/// Any earlier transformation model is released to the pool. The Transformation stat scope
	/// opened here lets TransformationDestroyed read coins collected during the transformation.
	/// Since TransformationVehicle is set first, ScreenWipe uses the transformation's team; then
	/// every projectile goes, and pickups are destroyed except those whose first level has a
	/// positive resource amount.
	/// </summary>
	public void TransformationSpawned(VehicleModel model)
	{
		if (TransformationVehicle != null)
		{
			this.vehicles.Release(TransformationVehicle);
		}

		TransformationVehicle = model;

		Player.Stats.Add(StatType.TransformationsActivated);
		Player.Stats.AddScope(StatScopeType.Transformation);

		Player.MissionTags.AddTag(MissionTagType.Transformation);

		ScreenWipe(ActiveVehicle, true);
		DestroyProjectiles();
		DestroyPickups(false);
	}

	/// <summary>
	/// Runs from DestroyVehicleModel before the Transformation scope is removed, so coins collected
	/// during the transformation can still be read. Extra cash is the cash modifier above 1 times
	/// those coins, rounded down: modifier 1.5 and 37 coins give floor(0.5 × 37) = 18, and a
	/// modifier of 1 or less gives nothing. ActiveVehicle is still the transformation here, since
	/// TransformationVehicle is cleared last.
	/// </summary>
	public void TransformationDestroyed(VehicleModel model)
	{
		var bonus = Mathf.Max(0, ActiveVehicle.Buffs.CashModifier - 1);
		var attraction = Mathf.FloorToInt(bonus * Player.Stats.Get(StatType.CoinsCollected, StatScopeType.Transformation));
		if (attraction > 0)
		{
			SessionResources.Add(ResourceType.Cash, attraction, RewardTerminal.RaceEnd);

			Debug.LogFormat("Added {0} extra cash!", attraction);
		}

		//clear enemies
		ScreenWipe(ActiveVehicle, true);
		DestroyProjectiles();
		DestroyPickups(false);
		OnScreenFlash.Fire();

		if (TransformationVehicle == model)
		{
			TransformationVehicle = null;
		}
		else
		{
            Logger.Warn("Destroying transformation, but it's not the current transformation?!");
		}
	}

	/// <summary>
	/// BossVehicle set here is skipped by ScreenWipe until BossDefeated clears it.
	/// </summary>
	public void BossSpawned(VehicleModel model)
	{
		BossVehicle = model;
	}
	/// <summary>
	/// Every boss defeat counts in BossesDefeated; only a league promotion boss also marks the
	/// player, records score stats, saves, asks the network for the next league tier and starts the
	/// stage-end flow.
	/// </summary>
	public void BossDefeated(VehicleModel model)
	{
		BossVehicle = null;

		if (IsLeaguePromotionBoss)
		{
			Player.LeagueBossKilled = true;

			LeagueBossKilled = true;
			LeagueBossKilledThisSession = true;
			LeaguePromotionBossDefeated = true;

			Player.Stats.Add(StatType.LeaguePromotionsAchieved);

			Player.UpdateScoreStats(TotalScore, Settings.ScoreStat);

			Player.MarkDirty(true, false);

			// ask for the newleague
			App.Instance.Network.RequestLeaguePromotion(Player.LeagueTier + 1);
            
			StartStageEndFlow();
		}


		Player.Stats.Add(StatType.BossesDefeated);
	}

	/// <summary>
	/// The end-of-level invulnerable buff goes on before the state change, so StageComplete
	/// listeners already see the vehicle protected.
	/// </summary>
	internal void StartStageEndFlow()
	{
		ActiveVehicle.Buffs.AddBuff(GameConfigHandler.Instance.GlobalConfig.EndLevelInvulnerableBuff);
		SetState(GameState.StageComplete);
	}

	/// <summary>
	/// The player and transformation get a new PlayerVehicleController each time; AI vehicles take
	/// a pooled AIVehicleController that DestroyVehicleModel returns. The model is set up with
	/// profile and controller, then rival info, then the session, and only then is the controller
	/// initialised with the model. The template's mission tag stays on the player until the vehicle
	/// is destroyed.
	/// </summary>
	public VehicleModel CreateVehicleModel(bool isPlayer, bool isTransformation, VehicleProfileTO profile, LeagueRoomPlayerInfoTO rivalPlayerInfo = null)
	{
		IVehicleController controller;
		if (isPlayer)
		{
			controller = new PlayerVehicleController(this.InputController);
		}
		else
		{
			controller = this.aiVehicleControllers.GetOrCreate();
		}

		var model = this.vehicles.GetOrCreate();
		model.InitModel(profile, controller);
		model.RivalPlayerInfo = rivalPlayerInfo;
		model.Init(this, isPlayer, isTransformation);
		controller.Init(this, model);

		Player.MissionTags.AddTag(model.Template.missionTag);

		Vehicles.Add(model);
		OnVehicleCreated.Fire(model);

		return model;
	}

	/// <summary>
	/// Destroying the transformation first runs its end logic, then restores the player through
	/// OnPlayerSpawned and drops the Transformation stat scope. A model no longer in Vehicles is
	/// reported as a double release, a critical error in the editor or debug builds and a warning
	/// otherwise, and its drones and destroy events are skipped. The player vehicle is never
	/// returned to the pool here.
	/// </summary>
	public void DestroyVehicleModel(VehicleModel model)
	{
		if (model == TransformationVehicle)
		{
			this.OnTransformationDestroyed.Fire(model);
			this.OnPlayerSpawned.Fire(PlayerVehicle);
			Player.Stats.RemoveScope(StatScopeType.Transformation);
		}

		Player.MissionTags.RemoveTag(model.Template.missionTag);

		if (this.Vehicles.Remove(model))
		{
			// Drones attached to the vehicle are destroyed first, so their destroyed events come
			// before the vehicle's.
			for (int i = 0; i < model.Drones.Length; i++)
			{
				if (model.Drones[i] != null)
				{
					this.DestroyDroneModel(model.Drones[i]);
				}
			}

			model.OnDestroyed.Fire(model);
			this.OnVehicleDestroyed.Fire(model);
		}
		else
		{
			var msg = Logger.Start().Write("Double release of vehicle model?").Write(' ').Write(model.GetHashCode());
			if (Application.isEditor || Debug.isDebugBuild)
			{
				Logger.Error(msg, LogPriority.CriticalError, "MPool");
			}
			else
			{
				Logger.Warn(msg, "MPool");
			}
		}

		// Only AI controllers are pooled; a PlayerVehicleController stays on the model.
		var controller = model.Controller as AIVehicleController;
		if (controller != null)
		{
			this.aiVehicleControllers.Release(controller);
			model.Controller = null;
		}

		if (model != this.PlayerVehicle)
		{
			this.vehicles.Release(model);
		}
	}

	/// <summary>
	/// Destroys pickup models; currency pickups are kept if includeCurrencyPickups is false
	/// </summary>
	private void DestroyPickups(bool includeCurrencyPickups = true)
	{
		// ignored counts the pickups kept at the front of the list: each destroy removes the item
		// at that index, so the loop ends once only kept pickups remain. With
		// includeCurrencyPickups false, a pickup is kept when its first level has a resource with
		// a positive amount, whatever its type. Destroys are deferred, so models are released in
		// DestroyDeferred.
		int ignored = 0;
		while (this.Pickups.Count - ignored > 0)
		{
			if (this.Pickups[ignored] == null)
			{
				this.pickups.Release(this.Pickups[ignored]);
			}
			else
			{
				if (!includeCurrencyPickups
					&& this.Pickups[ignored].Definition.pickupLevels[0].resource != null
					&& this.Pickups[ignored].Definition.pickupLevels[0].resource.amount > 0)
				{
					//Ignoring pickup
					ignored++;
				}
				else
				{
					DestroyPickupModel(this.Pickups[ignored], true);
				}
			}
		}
	}

	/// <summary>
	/// Destroys all projectiles
	/// </summary>
	private void DestroyProjectiles()
	{
		// Each projectile is released at once, not deferred.
		for (int i = this.Projectiles.Count - 1; i >= 0; i--)
		{
			var model = this.Projectiles[i];
			this.DestroyProjectileModel(model, false);
		}
	}

	/// <summary>
	/// Controller and model both come from pools; the model is initialised with its parent and slot
	/// before the controller is, and DronesSpawned counts every drone created, whichever vehicle is
	/// its parent.
	/// </summary>
	public DroneModel CreateDroneModel(DroneProfileTO profile, VehicleModel parent, int slot)
	{
		var controller = this.droneControllers.GetOrCreate();

		var model = this.drones.GetOrCreate();
		model.InitModel(profile, controller);
		model.Init(this, parent, slot);
		controller.Init(this, model);

		Drones.Add(model);
		OnDroneCreated.Fire(model);

		Player.Stats.Add(StatType.DronesSpawned);

		return model;
	}

	/// <summary>
	/// Unlisted and announced on the model and the session before the controller and model go back
	/// to their pools.
	/// </summary>
	public void DestroyDroneModel(DroneModel model)
	{
		Drones.Remove(model);
		model.OnDestroyed.Fire();
		OnDroneDestroyed.Fire(model);


		this.droneControllers.Release(model.Controller);
		model.Controller = null;
		this.drones.Release(model);
	}


	/// <summary>
	/// Firing OnPickupCreated runs PickupCreated, so a currency pickup's amount counts toward
	/// PremiumCurrencyInPlay from the moment it is created.
	/// </summary>
	public PickupModel CreatePickupModel(PickupTemplate template)
	{
		var controller = this.pickupControllers.GetOrCreate();

		var model = this.pickups.GetOrCreate();
		model.InitModel(template, controller);
		model.Init();
		controller.Init(this, model);

		Pickups.Add(model);
		OnPickupCreated.Fire(model);

		return model;
	}

	/// <summary>
	/// Remove referes to model, and release it outside the update loop if defer is true.
	/// </summary>
	public void DestroyPickupModel(PickupModel model, bool defer)
	{
		// OnPickupDestroyed subtracts its premium amount at once, even when release is deferred.
		// With defer the model waits in pickupsDestroyed until DestroyDeferred; without it the
		// model is also taken off that list so a pickup deferred earlier is not released twice.
		Pickups.Remove(model);
		OnPickupDestroyed.Fire(model);


		if (defer)
		{
			pickupsDestroyed.Add(model);
		}
		else
		{
			pickupsDestroyed.Remove(model);
			ReleasePickup(model);
		}
	}

	/// <summary>
	/// The controller goes back to its pool before the model, and the model's link to it is
	/// cleared.
	/// </summary>
	private void ReleasePickup(PickupModel model)
	{
		this.pickupControllers.Release(model.Controller);
		model.Controller = null;
		this.pickups.Release(model);
	}

	/// <summary>
	/// Same pattern as pickups: pooled controller and model, model initialised before the
	/// controller, listed before the command fires.
	/// </summary>
	public ObstacleModel CreateObstacleModel(ObstacleTemplate template)
	{
		var controller = this.obstacleControllers.GetOrCreate();

		var model = this.obstacles.GetOrCreate();
		model.InitModel(template, controller);
		model.Init(this);
		controller.Init(this, model);
		Obstacles.Add(model);
		OnObstacleCreated.Fire(model);

		return model;
	}

	/// <summary>
	/// Unlisted and announced before the controller and model return to their pools.
	/// </summary>
	public void DestroyObstacleModel(ObstacleModel model)
	{
		Obstacles.Remove(model);
		OnObstacleDestroyed.Fire(model);

		this.obstacleControllers.Release(model.Controller);
		model.Controller = null;
		this.obstacles.Release(model);
	}

	/// <summary>
	/// Angle in degrees is atan2(-x, y) of the direction, so (0, 1) gives 0 and (1, 0) gives -90.
	/// OnProjectileCreated fires before the model joins Projectiles, unlike the other create
	/// methods. The controller gets InputController before the model exists and the model only
	/// after the model's own init.
	/// </summary>
	public void CreateProjectileModel(WeaponSystem source, WeaponTemplate weapon, Buffable buffs, float position, float distance, Vector2 direction, float randomNumber, TargetType targetType)
	{
		var controller = projectileControllers.GetOrCreate();
		controller.InitModel(this.InputController);

		ProjectileModel model = projectiles.GetOrCreate();
		model.InitModel(weapon.projectile, controller);
		model.Init(source, weapon, buffs, randomNumber, targetType);

		model.Runner.Position = position;
		model.Runner.Distance = distance;
		model.Direction = direction;
		model.Angle = Mathf.Rad2Deg * Mathf.Atan2(-direction.x, direction.y);

		model.Controller.Init(this, model);

		OnProjectileCreated.Fire(model);
		Projectiles.Add(model);
	}

	/// <summary>
	/// The destroyed event fires only when the model was still in Projectiles. Deferred ones wait
	/// in projectilesDestroyed for DestroyDeferred; a non-deferred call always releases, and first
	/// removes the model from the deferred list so it is not released twice.
	/// </summary>
	public void DestroyProjectileModel(ProjectileModel model, bool defer)
	{
		if (this.Projectiles.Remove(model))
		{
			this.OnProjectileDestroyed.Fire(model);
			if (defer)
			{
				this.projectilesDestroyed.Add(model);
			}
		}
		if (!defer)
		{
			this.projectilesDestroyed.Remove(model);
			this.ReleaseProjectile(model);
		}
	}

	/// <summary>
	/// Checks the controller for null before returning it to its pool, unlike ReleasePickup.
	/// </summary>
	private void ReleaseProjectile(ProjectileModel model)
	{
		if (model.Controller != null)
		{
			projectileControllers.Release(model.Controller);
			model.Controller = null;
		}
		projectiles.Release(model);
	}

	/// <summary>
	/// Power health scales with the active vehicle's Power and EnemyPowerMultiplier, so 10 × 5 ×
	/// 1.2 = 60; DamagePerSecond health scales with its DPS; any other type is returned unchanged.
	/// </summary>
	public float GetScaledHealth(float health, HealthType healthType)
	{
		switch (healthType)
		{
			case HealthType.Power:
				health *= this.ActiveVehicle.Power * this.EnemyPowerMultiplier;
				break;
			case HealthType.DamagePerSecond:
				health *= this.ActiveVehicle.DPS;
				break;
		}

		return health;
	}

	/// <summary>
	/// Both sides get OnCollision, bullet first, before listeners hear of it.
	/// </summary>
	public void CollisionBulletHitsVehicle(ProjectileModel bullet, VehicleModel vehicle, Vector3 point)
	{
		bullet.OnCollision(vehicle);
		vehicle.OnCollision(bullet);

		OnBulletHitsVehicle.Fire(new CollisionEvent(bullet, vehicle, point));
	}

	/// <summary>
	/// Only the first vehicle's OnCollision runs here; the second vehicle is not notified by this
	/// method.
	/// </summary>
	public void CollisionVehicleHitsVehicle(VehicleModel firstVehicle, VehicleModel secondVehicle, Vector3 point)
	{
		firstVehicle.OnCollision(secondVehicle);

		OnVehicleHitsVehicle.Fire(new CollisionEvent(firstVehicle, secondVehicle, point));
	}

	public void CollisionObstacleHitsVehicle(ObstacleModel obstacle, VehicleModel vehicle, Vector3 point)
	{
		obstacle.OnCollision(vehicle);
		vehicle.OnCollision(obstacle);

		OnObstacleHitsVehicle.Fire(new CollisionEvent(obstacle, vehicle, point));
	}

	public void CollisionPickupHitsVehicle(PickupModel pickup, VehicleModel vehicle, Vector3 point)
	{
		pickup.OnCollision(vehicle);
		vehicle.OnCollision(pickup);

		OnPickupHitsVehicle.Fire(new CollisionEvent(pickup, vehicle, point));
	}


	/// <summary>
	/// Will enum all the rewards, expanding rewards which contain a selection into their options
	/// </summary>
	/// <param name="rewardsIn">The rewards to enumerate</param>
	public IEnumerable<Reward> EnumerateAndExpandRewards(IEnumerable<Reward> rewardsIn)
	{

		// A lazy iterator: nothing runs until enumerated, and club settings and upgrades are read
		// at that time. Buff rewards that are not PlayerBuffReward or have no item are dropped and
		// yield nothing.
		foreach (var raw in rewardsIn)
		{
			switch (raw.RewardType)
			{

				case (int)RewardSubType.Buff:


					var buffReward = raw as PlayerBuffReward;

					//work out what buff we should replace this with
					var chosenBuff = buffReward;
					if (chosenBuff != null && chosenBuff.item != null)
					{
						var replacementBuff = chosenBuff;
						// The first replacement whose ValidBuffTags holds the buff's tag is used
						// unless the player's club effect for either tag is NoBuffReplacements;
						// the second tag is checked only when the first did not block it.
						foreach (var candidateReplacementBuff in Settings.ClubSettings.BuffReplacements)
						{
							var replacementTemplate = candidateReplacementBuff.ReplacementBuff;
							if (candidateReplacementBuff.ValidBuffTags.Contains(buffReward.item.Tag))
							{
								var effect = Player.ItemUpgrades.GetClubEffect(candidateReplacementBuff.ClubEffectTag1);
								if (effect == null || effect.Effect != (int)ClubEffectType.NoBuffReplacements)
								{
									effect = Player.ItemUpgrades.GetClubEffect(candidateReplacementBuff.ClubEffectTag2);
								}
								if (effect == null || effect.Effect != (int)ClubEffectType.NoBuffReplacements)
								{
									replacementBuff = replacementTemplate;
									break;

								}
							}
						}

						yield return replacementBuff;
					}

					break;
				case (int)RewardSubType.CurrencySelection:

					var selection = raw as CurrencySelectionReward;
					// One CurrencyReward per option, copying type, amount and multiplier, so the
					// caller gets every option as its own reward.
					foreach (var suggestion in selection.currencies)
					{

						var currencyReward = new CurrencyReward();
						currencyReward.currency = suggestion.resource.type;
						currencyReward.amount = suggestion.resource.amount;
						currencyReward.Multiplier = suggestion.Multiplier;
						yield return currencyReward;
					}
					break;
				case (int)RewardSubType.ResourceSelection:
					var resSelection = raw as ResourceSelectionReward;
					// Each resource becomes its own ResourceReward.
					foreach (var res in resSelection.resources)
					{

						var resourceReward = new ResourceReward();
						resourceReward.resource = res;
						yield return resourceReward;
					}
					break;
				default:
					// Any other reward type passes through unchanged.
					yield return raw;
					break;

			}
		}
	}


	/// <summary>
	/// Stamped with DriveTime, not Time.time.
	/// </summary>
	public void TrackSpawnedObstacleSequence(ObstacleSequenceTemplate template)
	{
		LastObstacleSpawned = template.id;
		LastObstacleSpawnTime = DriveTime;
	}

	/// <summary>
	/// Only dodge claims advance here; deferred releases wait for DestroyDeferred.
	/// </summary>
	public void Tick(float deltaTime)
	{
		CheckDodgeProgress();
	}
	/// <summary>
	/// Releases models queued by deferred destroys; once released the pools may hand them out
	/// again, so this belongs after code that walks the live lists.
	/// </summary>
	public void DestroyDeferred()
	{
		foreach (var model in this.projectilesDestroyed)
		{
			ReleaseProjectile(model);
		}
		this.projectilesDestroyed.Clear();

		foreach (var model in this.pickupsDestroyed)
		{
			ReleasePickup(model);
		}
		this.pickupsDestroyed.Clear();
	}



	/// <summary>
	/// A null Settings skips the events check; otherwise disabled events give null.
	/// </summary>
	public PlayerMissions.MissionEntry GetActiveEventMission()
	{
		if (Settings != null)
		{
			if (!Settings.EventEnabled)
			{
				return null;
			}
		}

		return Player.Missions.GetActiveEventMission();
	}

	public PlayerShop GetPlayerShop() { return Settings.GetPlayerShop(Player); }

	/// <summary>
	/// A beaten rival's league entry with the XP earned; RivalsBeaten collects them, and XPRival is
	/// one such entry with zero XP.
	/// </summary>
	public class RivalBeaten
	{
		public LeagueRoomEntryModel EntryModel;
		public int XP;
	}
}
