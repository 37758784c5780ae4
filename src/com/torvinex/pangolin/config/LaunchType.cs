namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// How a weapon hardpoint aims and launches its shots.
	/// </summary>
	public enum LaunchType
	{
		PlayerPixelated,
		RandomPosition,
		SinusoidalVectored,
		Targetted,
		Vectored
	}
}
