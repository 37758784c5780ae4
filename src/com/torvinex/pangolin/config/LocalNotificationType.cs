namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The moment a device notification is scheduled from.
	/// </summary>
	public enum LocalNotificationType
	{
		NON_RECURRING_OFFSET,
		NON_RECURRING_ABSOLUTE,
		EVENT_RECHARGED,
		MISSIONS_RECHARGED,
		NEARLY_EXPIRED_SHOP_OFFER
	}
}
