namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The livery textures of a vehicle.
	/// </summary>
	public class VehicleLivery
	{
		/// <summary>
		/// Texture path.
		/// </summary>
		public string mask;
		/// <summary>
		/// Texture path.
		/// </summary>
		public string icon;
	}
}
