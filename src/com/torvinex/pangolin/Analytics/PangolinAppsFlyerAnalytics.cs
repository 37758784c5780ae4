using System.Collections.Generic;

namespace com.torvinex.pangolin.Analytics
{
	/// <summary>
	/// The game's events reported to AppsFlyer, sent only while AppsFlyer is on (as App starts it).
	/// </summary>
	public static class PangolinAppsFlyerAnalytics
	{
		/// <summary>
		/// Reports a finished race with the player's level.
		/// </summary>
		public static void TrackRaceEnd(PlayerProfile player)
		{
			if (!AppConfig.APPSFLYERENABLED || !DeviceSettings.AppsFlyerEnabled)
			{
				return;
			}

			var eventValues = new Dictionary<string, string>();
			eventValues["level"] = player.Resources.Level.ToString();
			AppsFlyer.trackRichEvent("race_end", eventValues);
		}
	}
}
