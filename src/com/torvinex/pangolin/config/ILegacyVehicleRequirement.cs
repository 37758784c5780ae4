namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Marks the older vehicle unlock requirements (another vehicle, a player level, a stat value)
	/// that the garage reports when a vehicle cannot be unlocked yet.
	/// </summary>
	public interface ILegacyVehicleRequirement
	{
	}
}
