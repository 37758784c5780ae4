using System;
using com.torvinex.pangolin.config;

/// <summary>
/// A pickup lying on the road. Pooled by the session.
/// </summary>
public class PickupModel : IPoolableModel, ICollidable
{
	public readonly RoadRunner Runner = new RoadRunner();

	public uint InstanceId { get; set; }
	public PickupController Controller { get; set; }

	public PickupTemplate Definition { get; private set; }

	public void InitModel(PickupTemplate definition, PickupController controller)
	{
		throw new NotImplementedException();
	}

	public void Init()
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

	public void PoolReset()
	{
		throw new NotImplementedException();
	}
}
