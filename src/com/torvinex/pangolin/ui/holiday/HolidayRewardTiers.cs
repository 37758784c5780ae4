using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.pangolin.ui.holiday
{
	/// <summary>
	/// The bands of a holiday's reward tiers shown between the leaderboard rows.
	/// </summary>
	public class HolidayRewardTiers : MonoBehaviour
	{
		/// <summary>
		/// The tier bands in the order of their top rank.
		/// </summary>
		public List<HolidayTierRewards> GetTierRewards()
		{
			throw new NotImplementedException();
		}
	}
}
