using System;

/// <summary>
/// Flies a drone beside its vehicle and fires its weapons. Pooled by the session.
/// </summary>
public class DroneController : IController, IPoolableModel
{
	public void Init(GameSessionModel gameSession, DroneModel drone)
	{
		throw new NotImplementedException();
	}

	public uint InstanceId { get; set; }

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}

	public bool TryDestroy(float deltaTime)
	{
		throw new NotImplementedException();
	}

	public void CleanUp()
	{
		throw new NotImplementedException();
	}

	public void PoolReset()
	{
		throw new NotImplementedException();
	}
}
