namespace com.torvinex.pangolin.events
{
	/// <summary>
	/// Raised when the count of a boxed gacha chest's items changes.
	/// </summary>
	public struct BoxedGachaCountUpdatedEvent
	{
	}
}
