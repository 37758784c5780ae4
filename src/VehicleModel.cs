using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.Model.Profile;
using UnityEngine;

/// <summary>
/// A vehicle in a race: the player's, a transformation, a boss or an enemy. Pooled by the
/// session, which calls InitModel and Init each time it hands one out.
/// </summary>
public class VehicleModel : IPoolableModel, ICollidable, IDodgeable, ITeamMember
{
	public readonly Command<VehicleModel> OnDestroyed = new Command<VehicleModel>();
	public readonly RoadRunner Runner = new RoadRunner();
	public readonly WeaponSystem Weapons = new WeaponSystem();

	private GameSessionModel gameSession;
	private float durationLeft;

	public uint InstanceId { get; set; }
	public Teams Team { get; set; }
	public IVehicleController Controller { get; set; }
	public LeagueRoomPlayerInfoTO RivalPlayerInfo { get; set; }

	public VehicleProfileTO Definition { get; private set; }
	public VehicleTemplate Template { get; private set; }
	public HealthModel Health { get; private set; }
	public Buffable Buffs { get; private set; }
	public DroneModel[] Drones { get; private set; }
	public bool IsTransformation { get; private set; }
	public bool IsActive { get; private set; }
	public bool IsPlayer { get; private set; }

	public VehicleModel()
	{
		Health = new HealthModel();
		Buffs = new Buffable();
		Drones = new DroneModel[0];
	}

	/// <summary>
	/// The vehicle's attack power, which scales enemy health: the damage of one volley of all the
	/// vehicle's weapons at their current levels, so a health given in Power counts volleys as
	/// one given in DamagePerSecond counts seconds of fire.
	/// </summary>
	public float Power
	{
		get { return SumWeaponDamage(false); }
	}

	/// <summary>
	/// Damage a second of all the vehicle's weapons at their current levels.
	/// </summary>
	public float DPS
	{
		get { return SumWeaponDamage(true); }
	}

	/// <summary>
	/// The damage of a volley of all the weapons at their current levels, or of a second of their
	/// fire.
	/// </summary>
	private float SumWeaponDamage(bool perSecond)
	{
		float damage = 0f;
		var hardpoints = Weapons.Hardpoints;
		for (int i = 0; hardpoints != null && i < hardpoints.Length; i++)
		{
			var weapon = Weapons.GetWeapon(i, GetWeaponLevel(i));
			if (weapon != null)
			{
				damage += weapon.damage * weapon.numShots * (perSecond ? weapon.rateOfFire : 1f);
			}
		}
		return damage;
	}

	/// <summary>
	/// Speed along the road, in road units a second.
	/// </summary>
	public float FinalMoveSpeed
	{
		get { return Template.speed * WorldBuilderStrategy.UnitsPerSpeed; }
	}

	/// <summary>
	/// Seconds a transformation has left.
	/// </summary>
	public float Duration
	{
		get { return durationLeft; }
	}

	public void InitModel(VehicleProfileTO definition, IVehicleController controller)
	{
		Definition = definition;
		Controller = controller;
		Template = VehicleUtil.GetVehicleTemplate(definition);
	}

	public void Init(GameSessionModel gameSession, bool isPlayer, bool isTransformation)
	{
		this.gameSession = gameSession;
		IsPlayer = isPlayer;
		IsTransformation = isTransformation;
		IsActive = true;
		Team = isPlayer ? Teams.Friendly : Teams.Enemy;
		durationLeft = Template.duration;

		Buffs.Clear();
		Health.Reset();
		Health.Buffs = Buffs;
		Health.MaxHealth = Template.health;
		Health.CurrentHealth = Template.health;

		Weapons.Init(gameSession, this, Template.weaponSystem != null ? Template.weaponSystem.weaponHardpoints : null, Runner);

		if (isPlayer && !isTransformation)
		{
			CreateDrones();
		}
	}

	/// <summary>
	/// The player's vehicle takes every drone the player owns, one a slot, in the order of the
	/// drone database.
	/// </summary>
	private void CreateDrones()
	{
		var drones = new System.Collections.Generic.List<DroneModel>();
		foreach (var template in GameConfigHandler.Instance.Data.DroneDatabase ?? new DroneTemplate[0])
		{
			var profile = gameSession.Player.Garage.GetDrone(template);
			if (profile != null)
			{
				drones.Add(gameSession.CreateDroneModel(profile, this, drones.Count));
			}
		}
		Drones = drones.ToArray();
	}

	/// <summary>
	/// Counts a transformation's time down.
	/// </summary>
	public void TickDuration(float deltaTime)
	{
		durationLeft = Mathf.Max(0f, durationLeft - deltaTime);
	}

	public int GetUpgradeLevel(UpgradeType upgradeType)
	{
		return Definition.GetUpgradeLevel(upgradeType);
	}

	/// <summary>
	/// The level of the weapon on a hardpoint: the player's vehicle uses the level of its
	/// MAIN_WEAPON_n upgrade for hardpoint n-1; other vehicles fire their first level.
	/// </summary>
	public int GetWeaponLevel(int hardpoint)
	{
		UpgradeType upgrade;
		if (IsPlayer && Enum.TryParse("MAIN_WEAPON_" + (hardpoint + 1), out upgrade))
		{
			return GetUpgradeLevel(upgrade);
		}
		return 0;
	}

	/// <summary>
	/// Fires every hardpoint whose weapon is ready.
	/// </summary>
	public void TickWeapons(float deltaTime)
	{
		Weapons.Tick(deltaTime);
		var hardpoints = Weapons.Hardpoints;
		for (int i = 0; hardpoints != null && i < hardpoints.Length; i++)
		{
			Weapons.TryShoot(gameSession, hardpoints[i], Weapons.GetWeapon(i, GetWeaponLevel(i)), null, Buffs, Runner.Distance, Runner.Position);
		}
	}

	public DamageSource GetDamageSource()
	{
		return new DamageSource { type = "vehicle", id = Template != null ? Template.id : null };
	}

	public void OnCollision(ICollidable other)
	{
		Controller.HandleCollision(other);
	}

	public void OnDodge(IDodgeable other, Vector3 position)
	{
		Controller.HandleDodge(other, position);
	}

	public void PoolReset()
	{
		OnDestroyed.ClearListeners();
		Runner.PoolReset();
		Weapons.PoolReset();
		Health.Reset();
		Buffs.Clear();
		Drones = new DroneModel[0];
		gameSession = null;
		Controller = null;
		RivalPlayerInfo = null;
		Definition = null;
		Template = null;
		IsActive = false;
		IsPlayer = false;
		IsTransformation = false;
	}
}
