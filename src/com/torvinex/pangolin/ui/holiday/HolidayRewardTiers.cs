using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.pangolin.ui.holiday
{
	/// <summary>
	/// The bands of a holiday's reward tiers shown between the leaderboard rows: the
	/// HolidayTierRewards below this object that carry a tier.
	/// </summary>
	public class HolidayRewardTiers : MonoBehaviour
	{
		/// <summary>
		/// The tier bands in the order of their top rank.
		/// </summary>
		public List<HolidayTierRewards> GetTierRewards()
		{
			var bands = new List<HolidayTierRewards>();
			foreach (HolidayTierRewards band in GetComponentsInChildren<HolidayTierRewards>(true))
			{
				if (band.TierConfig != null)
				{
					bands.Add(band);
				}
			}
			bands.Sort((a, b) => a.TierConfig.rankTop.CompareTo(b.TierConfig.rankTop));
			return bands;
		}
	}
}
