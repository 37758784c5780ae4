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
	public WeaponTemplate Weapon { get; private set; }
	public WeaponSystem Source { get; private set; }
	public TargetType TargetType { get; private set; }
	public float RandomNumber { get; private set; }

	/// <summary>
	/// Set once the shot has hit something; it is then removed.
	/// </summary>
	public bool HasHit { get; private set; }

	private Teams team;

	public Teams Team
	{
		get { return team; }
	}

	public int Damage
	{
		get { return Weapon != null ? Weapon.damage : 0; }
	}

	public void InitModel(ProjectileTemplate definition, ProjectileController controller)
	{
		Definition = definition;
		Controller = controller;
	}

	public void Init(WeaponSystem source, WeaponTemplate weapon, Buffable buffs, float randomNumber, TargetType targetType)
	{
		Source = source;
		Weapon = weapon;
		team = source.Team;
		RandomNumber = randomNumber;
		TargetType = targetType;
		HasHit = false;
	}

	public DamageSource GetDamageSource()
	{
		return new DamageSource { type = "projectile", id = Weapon != null ? Weapon.id : null };
	}

	public void OnCollision(ICollidable other)
	{
		HasHit = true;
	}

	/// <summary>
	/// A shot that passes by is not counted on its own side.
	/// </summary>
	public void OnDodge(IDodgeable other, Vector3 position)
	{
	}

	public void PoolReset()
	{
		Runner.PoolReset();
		Controller = null;
		Definition = null;
		Weapon = null;
		Source = null;
		Direction = Vector2.zero;
		Angle = 0f;
		HasHit = false;
	}
}
