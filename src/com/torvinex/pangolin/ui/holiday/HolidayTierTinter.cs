using System;
using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.ui.holiday
{
	/// <summary>
	/// Tints a leaderboard row with the colour of the holiday reward tier it falls in.
	/// </summary>
	public class HolidayTierTinter : MonoBehaviour
	{
		public void Setup(HolidayConfig holiday, int tierIndex)
		{
			throw new NotImplementedException();
		}
	}
}
