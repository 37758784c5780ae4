namespace com.torvinex.pangolin.events
{
	/// <summary>
	/// Raised after a subscription, and the buff it gave, has been removed.
	/// </summary>
	public struct SubscriptionRemovedEvent
	{
	}
}
