namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The enemies of a zone and how often they spawn.
	/// </summary>
	public class ZoneFaunaTemplate
	{
		public VehicleTemplate[] Enemies;
		/// <summary>
		/// In seconds.
		/// </summary>
		public float MinVehicleSpawnInterval;
		public float MaxVehicleSpawnInterval;
	}
}
