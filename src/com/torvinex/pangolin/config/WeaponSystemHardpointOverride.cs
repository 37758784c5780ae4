namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Replaces where a vehicle's weapon hardpoint sits, for a vehicle whose view places it elsewhere.
	/// </summary>
	public class WeaponSystemHardpointOverride
	{
	}
}
