using System;

namespace com.torvinex.pangolin.Analytics
{
	/// <summary>
	/// The game's events reported to AppsFlyer. Owned by issue 12 (analytics).
	/// </summary>
	public static class PangolinAppsFlyerAnalytics
	{
		public static void TrackRaceEnd(PlayerProfile player)
		{
			throw new NotImplementedException();
		}
	}
}
