using Logic.Requirements;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The texts and look of a device notification.
	/// </summary>
	public class LocalNotificationPayload
	{
		public string id;
		/// <summary>
		/// The payload is only sent while this requirement is met.
		/// </summary>
		public Requirement requirement;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string androidHeadline;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string androidBody;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string iosBody;
		public string icon;
		/// <summary>
		/// Hex colour.
		/// </summary>
		public string backgroundColour;
		public LocalNotificationAction[] actions;
	}
}
