using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// An obstacle on the road, with the runner of the warning shown before it arrives. Pooled by the
/// session.
/// </summary>
public class ObstacleModel : IPoolableModel, ICollidable, IDodgeable, ITeamMember
{
	public readonly RoadRunner Runner = new RoadRunner();
	public readonly RoadRunner ForeshadowRunner = new RoadRunner();

	public uint InstanceId { get; set; }
	public Teams Team { get; set; }
	public ObstacleController Controller { get; set; }

	public ObstacleTemplate Definition { get; private set; }
	public HealthModel Health { get; private set; }

	public ObstacleModel()
	{
		Health = new HealthModel();
	}

	public void InitModel(ObstacleTemplate definition, ObstacleController controller)
	{
		Definition = definition;
		Controller = controller;
	}

	/// <summary>
	/// An obstacle is an enemy that one hit destroys.
	/// </summary>
	public void Init(GameSessionModel gameSession)
	{
		Team = Teams.Enemy;
		Health.Reset();
		Health.MaxHealth = 1;
		Health.CurrentHealth = 1;
	}

	public DamageSource GetDamageSource()
	{
		return new DamageSource { type = "obstacle", id = Definition != null ? Definition.id : null };
	}

	public void OnCollision(ICollidable other)
	{
		Controller.HandleCollision(other);
	}

	public void OnDodge(IDodgeable other, Vector3 position)
	{
	}

	public void PoolReset()
	{
		Runner.PoolReset();
		ForeshadowRunner.PoolReset();
		Health.Reset();
		Controller = null;
		Definition = null;
	}
}
