namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A body that can be fitted to a vehicle.
	/// </summary>
	public class VehicleBodyConfig
	{
		public uint id;
		/// <summary>
		/// Null means fitting it is free.
		/// </summary>
		public Resource attachmentCost;
	}
}
