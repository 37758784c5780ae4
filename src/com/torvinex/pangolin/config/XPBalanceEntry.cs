namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The experience modifier for a level difference between the player and a vehicle.
	/// </summary>
	public class XPBalanceEntry
	{
		public int levelDifferential;
		public float xpModifier;
	}
}
