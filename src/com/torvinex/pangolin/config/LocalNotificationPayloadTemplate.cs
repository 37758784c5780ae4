namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A notification payload sent at a configured time.
	/// </summary>
	public class LocalNotificationPayloadTemplate
	{
		public LocalNotificationPayload payload;
	}
}
