using System;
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

	public void InitModel(ObstacleTemplate definition, ObstacleController controller)
	{
		throw new NotImplementedException();
	}

	public void Init(GameSessionModel gameSession)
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
