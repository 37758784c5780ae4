namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward of a drone.
	/// </summary>
	public class DroneReward : Reward
	{
	}
}
