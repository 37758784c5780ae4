namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A button of a device notification.
	/// </summary>
	public class LocalNotificationAction
	{
		public string identifier;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string title_id;
		public bool foreground;
		public string icon;
	}
}
