namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A vehicle unlock requirement: another vehicle must be owned first.
	/// </summary>
	public class VehicleUnlockRequirementOtherVehicle : ILegacyVehicleRequirement
	{
		public string vehicle_id;
		/// <summary>
		/// The vehicle named by vehicle_id.
		/// </summary>
		public VehicleTemplate vehicle;
	}
}
