namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The weapon mounts of a vehicle.
	/// </summary>
	public class WeaponSystemTemplate
	{
		public WeaponHardpointItem[] weaponHardpoints;
	}
}
