// Stand-in for the maker's server time library's ServerTime (global): the server's clock (UTC)
// as the game knows it, set from the times the server sends (Unix milliseconds).
using System;

public abstract class ServerTime
{
	/// <summary>The clock the game uses; the app sets it at start.</summary>
	public static ServerTime Instance { get; set; }

	/// <summary>The server's time now (UTC).</summary>
	public abstract DateTime GetCurrentTime();

	/// <summary>Takes the server's time now, in Unix milliseconds.</summary>
	public abstract void SetCurrentTime(long timestampMs);

	/// <summary>The server's time now in Unix milliseconds.</summary>
	public long GetCurrentTimeLongMs()
	{
		return new DateTimeOffset(DateTime.SpecifyKind(GetCurrentTime(), DateTimeKind.Utc)).ToUnixTimeMilliseconds();
	}

	/// <summary>The device clock's time (UTC) at the moment the server's clock shows the given time.</summary>
	public DateTime ServerToLocalTime(DateTime serverTime)
	{
		return serverTime - (GetCurrentTime() - DateTime.UtcNow);
	}

	protected static DateTime FromUnixMs(long timestampMs)
	{
		return DateTimeOffset.FromUnixTimeMilliseconds(timestampMs).UtcDateTime;
	}
}
