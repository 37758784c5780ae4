using System;
using com.torvinex.pangolin.config;

/// <summary>
/// Lays the road ahead chunk by chunk, moves the race through its zones and tells listeners
/// when the zone changes.
/// </summary>
public class WorldBuilderStrategy : IWorldBuilderStrategy
{
	public enum ZoneNotifyTypes
	{
		Difficulty,
	}

	public readonly Command<ZoneTemplate, ZoneNotifyTypes> OnZoneChanged = new Command<ZoneTemplate, ZoneNotifyTypes>();

	public void Init(GameSessionModel gameSession)
	{
		throw new NotImplementedException();
	}

	public float GetEnvironmentSpeed()
	{
		throw new NotImplementedException();
	}

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}
}
