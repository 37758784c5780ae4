using System;

namespace com.torvinex.pangolin.Util
{
	/// <summary>
	/// The real clock: the machine's current UTC time.
	/// </summary>
	public class UtcDateTimeProvider : IDateTimeProvider
	{
		public static readonly UtcDateTimeProvider Instance = new UtcDateTimeProvider();

		public DateTime GetUtcNow()
		{
			return DateTime.UtcNow;
		}
	}
}
