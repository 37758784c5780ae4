namespace com.torvinex.pangolin.events
{
	/// <summary>
	/// Raised when the shop's new-offer notification may have changed.
	/// </summary>
	public struct ShopItemNotificationUpdate
	{
	}
}
