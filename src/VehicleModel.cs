using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;

/// <summary>
/// A vehicle in a race: the player's, a transformation, a boss or an enemy. Pooled by the
/// session, which calls InitModel and Init each time it hands one out.
/// </summary>
public class VehicleModel : IPoolableModel, ICollidable, IDodgeable, ITeamMember
{
	public readonly Command<VehicleModel> OnDestroyed = new Command<VehicleModel>();
	public readonly RoadRunner Runner = new RoadRunner();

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

	/// <summary>
	/// The vehicle's attack power, which scales enemy health.
	/// </summary>
	public float Power
	{
		get { throw new NotImplementedException(); }
	}

	public float DPS
	{
		get { throw new NotImplementedException(); }
	}

	public float FinalMoveSpeed
	{
		get { throw new NotImplementedException(); }
	}

	/// <summary>
	/// Seconds a transformation has left.
	/// </summary>
	public float Duration
	{
		get { throw new NotImplementedException(); }
	}

	public void InitModel(VehicleProfileTO definition, IVehicleController controller)
	{
		throw new NotImplementedException();
	}

	public void Init(GameSessionModel gameSession, bool isPlayer, bool isTransformation)
	{
		throw new NotImplementedException();
	}

	public int GetUpgradeLevel(UpgradeType upgradeType)
	{
		throw new NotImplementedException();
	}

	public DamageSource GetDamageSource()
	{
		throw new NotImplementedException();
	}

	public void OnCollision(ICollidable other)
	{
		throw new NotImplementedException();
	}

	public void OnDodge(IDodgeable other, Vector3 position)
	{
		throw new NotImplementedException();
	}

	public void PoolReset()
	{
		throw new NotImplementedException();
	}
}
