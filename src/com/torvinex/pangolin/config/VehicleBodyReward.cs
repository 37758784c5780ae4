namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward of a vehicle body.
	/// </summary>
	public class VehicleBodyReward : Reward
	{
	}
}
