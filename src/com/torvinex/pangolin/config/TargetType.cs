namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// What a weapon hardpoint targets, carried by each projectile it fires. No value of it is named.
	/// </summary>
	public enum TargetType
	{
	}
}
