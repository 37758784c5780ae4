namespace com.torvinex.pangolin.events
{
	/// <summary>
	/// Raised after a subscription has been added to the profile.
	/// </summary>
	public struct SubscriptionAddedEvent
	{
	}
}
