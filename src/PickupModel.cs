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

	/// <summary>
	/// Set once a vehicle has touched it; it is then removed.
	/// </summary>
	public bool IsCollected { get; private set; }

	public void InitModel(PickupTemplate definition, PickupController controller)
	{
		Definition = definition;
		Controller = controller;
	}

	public void Init()
	{
		IsCollected = false;
	}

	public DamageSource GetDamageSource()
	{
		return new DamageSource { type = "pickup", id = Definition != null ? Definition.id : null };
	}

	public void OnCollision(ICollidable other)
	{
		IsCollected = true;
	}

	public void PoolReset()
	{
		Runner.PoolReset();
		Controller = null;
		Definition = null;
		IsCollected = false;
	}
}
