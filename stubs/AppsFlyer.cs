// Stand-in for the AppsFlyer attribution plugin's AppsFlyer (global): the device's AppsFlyer id;
// in-app events are recorded in the log, nothing is sent.
using System;
using System.Collections.Generic;
using System.Globalization;

public class AppsFlyer
{
	static string appsFlyerId;

	/// <summary>
	/// The id AppsFlyer gives this install, as the SDK makes it (creation time in milliseconds, a
	/// dash, a random number); here it is made once a run.
	/// </summary>
	public static string getAppsFlyerId()
	{
		if (appsFlyerId == null)
		{
			long millis = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			long random = new Random().NextInt64(1000000000000000000L, long.MaxValue);
			appsFlyerId = millis.ToString(CultureInfo.InvariantCulture) + "-" + random.ToString(CultureInfo.InvariantCulture);
		}
		return appsFlyerId;
	}

	/// <summary>Reports an in-app event with its values; here it is recorded in the log.</summary>
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Logger.InfoCh("AppsFlyer", "event", eventName, string.Join(",", eventValues ?? new Dictionary<string, string>()));
	}
}
