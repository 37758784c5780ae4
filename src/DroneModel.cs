using System;
using com.torvinex.pangolin.model;

/// <summary>
/// A drone flying with a race vehicle in one of its slots. Pooled by the session.
/// </summary>
public class DroneModel : IPoolableModel, ITeamMember
{
	public readonly Command OnDestroyed = new Command();
	public readonly RoadRunner Runner = new RoadRunner();

	public uint InstanceId { get; set; }
	public DroneController Controller { get; set; }

	public DroneProfileTO Definition { get; private set; }
	public VehicleModel Parent { get; private set; }
	public int Slot { get; private set; }

	public Teams Team
	{
		get { throw new NotImplementedException(); }
	}

	public void InitModel(DroneProfileTO definition, DroneController controller)
	{
		throw new NotImplementedException();
	}

	public void Init(GameSessionModel gameSession, VehicleModel parent, int slot)
	{
		throw new NotImplementedException();
	}

	public void PoolReset()
	{
		throw new NotImplementedException();
	}
}
