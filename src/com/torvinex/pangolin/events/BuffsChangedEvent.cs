namespace com.torvinex.pangolin.events
{
	/// <summary>
	/// Raised when the player's buffs change.
	/// </summary>
	public struct BuffsChangedEvent
	{
	}
}
