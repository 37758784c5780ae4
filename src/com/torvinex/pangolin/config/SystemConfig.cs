namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Device and scheduling settings.
	/// </summary>
	public class SystemConfig
	{
		public string[] UnsupportedDeviceModels;
		/// <summary>
		/// Upper bound of the per-player event start offset, in milliseconds.
		/// </summary>
		public int EventStartRandomOffset;
		public int numFutureEventNotificationsToSchedule;
		public int numFutureHolidayNotificationsToSchedule;
	}
}
