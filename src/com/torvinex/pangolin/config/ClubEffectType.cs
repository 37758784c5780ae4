namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A club effect (compared as an int).
	/// </summary>
	public enum ClubEffectType
	{
		NoBuffReplacements
	}
}
