namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A livery (paint scheme) slot of a vehicle; Null means none.
	/// </summary>
	public enum LiverySlot
	{
		Null,
		LEFT_SIDE
	}
}
