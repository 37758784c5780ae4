// Stand-in for the maker's server time library's MonotonicServerTime (com.torvinex.servertime):
// the server's time counted on from the last time received with a monotonic clock, so changes of
// the device clock do not move it (the device clock is the start until a time is received).
using System;
using System.Diagnostics;

namespace com.torvinex.servertime
{
	public class MonotonicServerTime : ServerTime
	{
		readonly Stopwatch sinceBase = Stopwatch.StartNew();
		DateTime baseTime = DateTime.UtcNow;

		public MonotonicServerTime()
		{
		}

		public override DateTime GetCurrentTime()
		{
			return this.baseTime + this.sinceBase.Elapsed;
		}

		public override void SetCurrentTime(long timestampMs)
		{
			this.baseTime = FromUnixMs(timestampMs);
			this.sinceBase.Restart();
		}
	}
}
