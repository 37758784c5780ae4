namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The scale a health value is given in.
	/// </summary>
	public enum HealthType
	{
		DamagePerSecond,
		Power
	}
}
