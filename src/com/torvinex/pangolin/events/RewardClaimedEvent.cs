namespace com.torvinex.pangolin.events
{
	/// <summary>
	/// Raised after one or more rewards have been claimed.
	/// </summary>
	public struct RewardClaimedEvent
	{
	}
}
