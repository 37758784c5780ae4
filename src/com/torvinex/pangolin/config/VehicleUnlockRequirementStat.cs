namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A vehicle unlock requirement: a player statistic must have reached a value.
	/// </summary>
	public class VehicleUnlockRequirementStat : ILegacyVehicleRequirement
	{
		public StatType stat;
		public float value;
	}
}
