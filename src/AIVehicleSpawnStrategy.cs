using System;

/// <summary>
/// Spawns the enemy vehicles, bosses and rivals of a race from the active zone's fauna.
/// </summary>
public class AIVehicleSpawnStrategy : IAIVehicleSpawnStrategy
{
	public void Init(GameSessionModel gameSession, IPangolinCoroutineRunner coroutineRunner)
	{
		throw new NotImplementedException();
	}

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}
}
