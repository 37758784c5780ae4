namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The look and texts of a holiday.
	/// </summary>
	public class HolidayFlavour
	{
		/// <summary>
		/// Path of the overlay effect prefab shown in holiday races.
		/// </summary>
		public string vfxOverlay;
		/// <summary>
		/// Sprite path.
		/// </summary>
		public string continueScreenCharacter;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string holidayEndingWarning;
		public LocalNotificationPayloadTemplate[] registrationNotifications;
		public LocalNotificationPayloadTemplate[] leaderboardEndNotifications;
		public LocalNotificationPayloadTemplate rewardsReadyNotification;
	}
}
