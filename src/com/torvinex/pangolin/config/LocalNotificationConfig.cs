using Logic.Requirements;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A device notification the game schedules.
	/// </summary>
	public class LocalNotificationConfig
	{
		public string id;
		public LocalNotificationType eventType;
		public Requirement requirement;
		/// <summary>
		/// Seconds after the moment the event type names.
		/// </summary>
		public int offset;
		/// <summary>
		/// Unix milliseconds, for NON_RECURRING_ABSOLUTE.
		/// </summary>
		public long scheduleTimeMsecs;
		public LocalNotificationPayload[] payloads;
	}
}
