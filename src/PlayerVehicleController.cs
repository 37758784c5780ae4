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
