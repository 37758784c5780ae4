/*
 * Event payload with the holiday, the claimed tier index and that tier's rewards.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct HolidayRewardsClaimed
	{
		public HolidayConfig holiday;
		public int tierIndex;
		public HolidayRewardTier rewardTier;
	}
}
