// Stand-in for the maker's shared library DateUtils (global): Unix time conversions and a short
// text for a length of time.
using System;
using System.Text;

public static class DateUtils
{
	static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>Local times are converted to UTC first; unspecified ones are taken as UTC.</summary>
	static TimeSpan SinceEpoch(DateTime dateTime)
	{
		if (dateTime.Kind == DateTimeKind.Local)
		{
			dateTime = dateTime.ToUniversalTime();
		}
		return new DateTime(dateTime.Ticks, DateTimeKind.Utc) - UnixEpoch;
	}

	public static long DateTimeToUnixMs(DateTime dateTime)
	{
		return (long)Math.Floor(SinceEpoch(dateTime).TotalMilliseconds);
	}

	public static int DateTimeToUnixSecs(DateTime dateTime)
	{
		return (int)Math.Floor(SinceEpoch(dateTime).TotalSeconds);
	}

	/// <summary>Whole days since 1 January 1970 (UTC).</summary>
	public static int DateTimeToUnixDays(DateTime dateTime)
	{
		return (int)Math.Floor(SinceEpoch(dateTime).TotalDays);
	}

	/// <summary>The UTC time that many milliseconds after 1 January 1970.</summary>
	public static DateTime UnixMsToDateTime(long unixMs)
	{
		return UnixEpoch.AddMilliseconds(unixMs);
	}

	public static DateTime UnixSecondsToDateTime(long unixSecs)
	{
		return UnixEpoch.AddSeconds(unixSecs);
	}

	/// <summary>CreateFriendlyTimeSpanString for a number of seconds.</summary>
	public static string CreateFriendlyTimeSpanString(long seconds, string prefix)
	{
		return CreateFriendlyTimeSpanString(TimeSpan.FromSeconds(seconds), prefix);
	}

	/// <summary>
	/// The prefix, then the two largest units of the span: "2d 5h", "5h 07m", "7m 03s", "3s".
	/// Without showDays the days are counted as hours ("53h 07m"). A negative span is shown as 0s.
	/// </summary>
	public static string CreateFriendlyTimeSpanString(TimeSpan span, string prefix = "", bool showDays = true)
	{
		if (span < TimeSpan.Zero)
		{
			span = TimeSpan.Zero;
		}
		long totalSeconds = (long)span.TotalSeconds;
		long days = showDays ? totalSeconds / 86400 : 0;
		long hours = (totalSeconds - days * 86400) / 3600;
		long minutes = totalSeconds / 60 % 60;
		long seconds = totalSeconds % 60;

		var text = new StringBuilder(prefix ?? string.Empty);
		if (days > 0)
		{
			text.Append(days).Append("d ").Append(hours).Append('h');
		}
		else if (hours > 0)
		{
			text.Append(hours).Append("h ").Append(minutes.ToString("00")).Append('m');
		}
		else if (minutes > 0)
		{
			text.Append(minutes).Append("m ").Append(seconds.ToString("00")).Append('s');
		}
		else
		{
			text.Append(seconds).Append('s');
		}
		return text.ToString();
	}
}
