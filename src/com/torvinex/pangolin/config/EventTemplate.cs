using System;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A live event.
	/// </summary>
	public class EventTemplate
	{
		public string id;
		/// <summary>
		/// Unix milliseconds.
		/// </summary>
		public long StartDateMsecs;
		/// <summary>
		/// When the event is first shown (UTC).
		/// </summary>
		public DateTime ShowDate;
		public string EventVehiclePrefab;
		public string CarTexture;
		/// <summary>
		/// Hex colour.
		/// </summary>
		public string Colour1;
		public string Colour2;
		public string Colour3;
		public LocalNotificationPayloadTemplate[] startNotifications;
		/// <summary>
		/// How long before the start each notification is sent.
		/// </summary>
		public long[] startNotificationTimesMsecs;

		public DateTime StartDate
		{
			get { return DateTimeOffset.FromUnixTimeMilliseconds(this.StartDateMsecs).UtcDateTime; }
		}
	}
}
