// Stand-in for the maker's server time library's BasicServerTime (com.torvinex.servertime): the
// server's time as the device clock plus the offset last received from the server.
using System;

namespace com.torvinex.servertime
{
	public class BasicServerTime : ServerTime
	{
		TimeSpan offset = TimeSpan.Zero;

		public BasicServerTime()
		{
		}

		public override DateTime GetCurrentTime()
		{
			return DateTime.UtcNow + this.offset;
		}

		public override void SetCurrentTime(long timestampMs)
		{
			this.offset = FromUnixMs(timestampMs) - DateTime.UtcNow;
		}
	}
}
