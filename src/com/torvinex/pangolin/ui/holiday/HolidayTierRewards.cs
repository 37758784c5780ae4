using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.ui.holiday
{
	/// <summary>
	/// One band of the holiday leaderboard: a reward tier and its rewards.
	/// </summary>
	public class HolidayTierRewards : MonoBehaviour
	{
		public HolidayRewardTier TierConfig { get; set; }
	}
}
