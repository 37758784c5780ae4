using System;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// A shot in flight, fired by a weapon system. Pooled by the session.
/// </summary>
public class ProjectileModel : IPoolableModel, ICollidable, IDodgeable, ITeamMember
{
	public readonly RoadRunner Runner = new RoadRunner();

	public uint InstanceId { get; set; }
	public ProjectileController Controller { get; set; }
	public Vector2 Direction { get; set; }

	/// <summary>
	/// Degrees from the +Y axis, positive toward -X.
	/// </summary>
	public float Angle { get; set; }

	public ProjectileTemplate Definition { get; private set; }

	public Teams Team
	{
		get { throw new NotImplementedException(); }
	}

	public void InitModel(ProjectileTemplate definition, ProjectileController controller)
	{
		throw new NotImplementedException();
	}

	public void Init(WeaponSystem source, WeaponTemplate weapon, Buffable buffs, float randomNumber, TargetType targetType)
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
