using System;

/// <summary>
/// Spawns the pickups and obstacles along the road.
/// </summary>
public class PickupSpawnerStrategy : IPickupSpawnerStrategy
{
	public void Init(GameSessionModel gameSession)
	{
		throw new NotImplementedException();
	}

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}
}
