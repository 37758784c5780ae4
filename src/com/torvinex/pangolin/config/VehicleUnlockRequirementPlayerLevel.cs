namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A vehicle unlock requirement: the player must have reached a level.
	/// </summary>
	public class VehicleUnlockRequirementPlayerLevel : ILegacyVehicleRequirement
	{
		public int level;
	}
}
