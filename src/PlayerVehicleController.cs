using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// Drives the player's vehicle from the player's input: steers it to the input's road position,
/// fires its weapons, rams the enemies it touches and takes what hits it.
/// </summary>
public class PlayerVehicleController : IVehicleController
{
	/// <summary>
	/// Road units a second the vehicle moves sideways.
	/// </summary>
	public const float LateralSpeed = 2000f;

	/// <summary>
	/// Road units beside the vehicle's footprint within which an enemy, its shot or an obstacle
	/// that draws level with the vehicle is a near miss.
	/// </summary>
	public const float DodgeMargin = 120f;

	/// <summary>
	/// Seconds a near miss waits before it counts as a dodge; a hit within that time takes it back.
	/// </summary>
	public const float DodgeAwardDelay = 0.5f;

	private readonly IInputController inputController;
	private GameSessionModel gameSession;
	private VehicleModel vehicle;

	public PlayerVehicleController(IInputController inputController)
	{
		this.inputController = inputController;
	}

	public void Init(GameSessionModel gameSession, VehicleModel vehicle)
	{
		this.gameSession = gameSession;
		this.vehicle = vehicle;
	}

	public void CollisionEventFromView(VehicleModel otherVehicle, Vector3 point)
	{
		gameSession.CollisionVehicleHitsVehicle(vehicle, otherVehicle, point);
	}

	public void HandleCollision(ICollidable other)
	{
		if (!vehicle.Health.IsAlive)
		{
			return;
		}

		var pickup = other as PickupModel;
		if (pickup != null)
		{
			Collect(pickup);
			return;
		}

		var dodgeable = other as IDodgeable;
		if (dodgeable != null)
		{
			gameSession.UnawardDodge(dodgeable);
		}

		var source = other.GetDamageSource();
		var projectile = other as ProjectileModel;
		var laser = other as WeaponSystem.LaserBeamShot;
		var otherVehicle = other as VehicleModel;
		bool invulnerable = vehicle.Buffs.IsInvulnerable;
		vehicle.Buffs.RemoveUntilHitBuffs();

		if (projectile != null)
		{
			vehicle.Health.Damage(projectile.Damage, source);
		}
		else if (laser != null)
		{
			vehicle.Health.Damage(laser.WeaponTemplate.damage, source);
		}
		else if (otherVehicle != null)
		{
			// A ram costs the player the health the other vehicle had left, and destroys it.
			int health = otherVehicle.Health.CurrentHealth;
			otherVehicle.Health.Kill(vehicle.GetDamageSource(), false);
			if (!invulnerable)
			{
				vehicle.Health.Damage(health, source);
			}
		}
		else if (other is ObstacleModel)
		{
			vehicle.Health.Kill(source, false);
		}
	}

	private void Collect(PickupModel pickup)
	{
		var levels = pickup.Definition.pickupLevels;
		if (levels == null || levels.Length == 0)
		{
			return;
		}
		int level = Mathf.Clamp(gameSession.GetUpgradeLevel(pickup.Definition.upgradeRef), 0, levels.Length - 1);
		var resource = levels[level] != null ? levels[level].resource : null;
		if (resource == null)
		{
			return;
		}

		int amount = Mathf.FloorToInt(resource.amount * vehicle.Buffs.CashModifier);
		gameSession.SessionResources.Add(resource.type, amount, RewardTerminal.RaceEnd);
		gameSession.Player.Resources.Add(resource.type, amount, true, true, RewardTerminal.RaceEnd);
		gameSession.Player.Stats.Add(resource.type == ResourceType.Currency ? StatType.PremiumCollected : StatType.CoinsCollected, amount);
	}

	public void HandleDodge(IDodgeable other, Vector3 position)
	{
		StatType stat = other is ProjectileModel ? StatType.ProjectilesDodged
			: other is ObstacleModel ? StatType.ObstaclesDodged
			: StatType.VehiclesDodged;
		gameSession.AwardDodge(other, stat, DodgeAwardDelay, position);
	}

	/// <summary>
	/// Something level with the vehicle, close beside it but not touching it.
	/// </summary>
	private bool IsNearMiss(RoadRunner other)
	{
		var runner = vehicle.Runner;
		float across = Mathf.Abs(other.Position - runner.Position);
		return Mathf.Abs(other.Distance - runner.Distance) < WorldBuilderStrategy.HitHalfLength
			&& across >= WorldBuilderStrategy.HitHalfWidth
			&& across < WorldBuilderStrategy.HitHalfWidth + DodgeMargin;
	}

	public void Tick(float deltaTime)
	{
		if (!vehicle.Health.IsAlive)
		{
			return;
		}

		var runner = vehicle.Runner;
		float target = Mathf.Clamp(inputController.Runner.Position, -WorldBuilderStrategy.RoadHalfWidth, WorldBuilderStrategy.RoadHalfWidth);
		float step = LateralSpeed * deltaTime;
		float move = Mathf.Clamp(target - runner.Position, -step, step);
		runner.LateralSpeed = deltaTime > 0 ? move / deltaTime : 0f;
		runner.Position += move;

		if (vehicle.IsTransformation)
		{
			vehicle.TickDuration(deltaTime);
		}

		if (gameSession.State == GameSessionModel.GameState.Playing)
		{
			vehicle.TickWeapons(deltaTime);

			var vehicles = gameSession.Vehicles;
			for (int i = vehicles.Count - 1; i >= 0 && i < vehicles.Count; i--)
			{
				var other = vehicles[i];
				if (other.Team != vehicle.Team && other.Health.IsAlive && WorldBuilderStrategy.Touches(runner, other.Runner))
				{
					CollisionEventFromView(other, new Vector3(runner.Position, runner.Distance, 0f));
				}
				else if (other.Team != vehicle.Team && other.Health.IsAlive && IsNearMiss(other.Runner))
				{
					vehicle.OnDodge(other, new Vector3(other.Runner.Position, other.Runner.Distance, 0f));
				}
			}

			var projectiles = gameSession.Projectiles;
			for (int i = 0; i < projectiles.Count; i++)
			{
				var shot = projectiles[i];
				if (shot.Team != vehicle.Team && !shot.HasHit && IsNearMiss(shot.Runner))
				{
					vehicle.OnDodge(shot, new Vector3(shot.Runner.Position, shot.Runner.Distance, 0f));
				}
			}

			var obstacles = gameSession.Obstacles;
			for (int i = 0; i < obstacles.Count; i++)
			{
				var obstacle = obstacles[i];
				if (obstacle.Health.IsAlive && IsNearMiss(obstacle.Runner))
				{
					vehicle.OnDodge(obstacle, new Vector3(obstacle.Runner.Position, obstacle.Runner.Distance, 0f));
				}
			}
		}
	}

	/// <summary>
	/// A dead player vehicle leaves the road; the session keeps it for a continue.
	/// </summary>
	public bool TryDestroy(float deltaTime)
	{
		if (!vehicle.Health.IsAlive && gameSession.Vehicles.Contains(vehicle))
		{
			gameSession.DestroyVehicleModel(vehicle);
			return true;
		}
		return false;
	}

	public void CleanUp()
	{
		gameSession = null;
		vehicle = null;
	}
}
