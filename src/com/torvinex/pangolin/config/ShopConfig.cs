namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Shop settings.
	/// </summary>
	public class ShopConfig
	{
		/// <summary>
		/// In seconds.
		/// </summary>
		public int TimeLimitedBundleCooldown;
		/// <summary>
		/// Number of time-limited items shown at once.
		/// </summary>
		public int TimeLimitedBundleDisplayAmount;
	}
}
