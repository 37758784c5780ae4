using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.pangolin.ui.holiday
{
	/// <summary>
	/// Tints a leaderboard row with the colour of the holiday reward tier it falls in.
	/// </summary>
	public class HolidayTierTinter : MonoBehaviour
	{
		/// <summary>
		/// The graphics tinted.
		/// </summary>
		public Graphic[] Targets;

		/// <summary>
		/// The colour of each reward tier, in the holiday's tier order.
		/// </summary>
		public Color[] TierColours;

		/// <summary>
		/// The colour of a row in no tier (or past the colours given).
		/// </summary>
		public Color NoTierColour = Color.white;

		/// <summary>
		/// The tier's colour when it has one, else NoTierColour.
		/// </summary>
		public void Setup(HolidayConfig holiday, int tierIndex)
		{
			Color colour = tierIndex >= 0 && TierColours != null && tierIndex < TierColours.Length ? TierColours[tierIndex] : NoTierColour;
			foreach (Graphic target in Targets ?? new Graphic[0])
			{
				if (target != null)
				{
					target.color = colour;
				}
			}
		}
	}
}
