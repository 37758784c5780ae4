using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.pangolin.ui.holiday
{
	/// <summary>
	/// The countdown to the end of the running holiday event: the whole seconds left until the
	/// player's holiday leaderboard group ends.
	/// </summary>
	public class HolidayTimer : MonoBehaviour
	{
		[SerializeField] private Text countdownText = null;

		private void Update()
		{
			PlayerProfile profile = App.Instance.Profile;
			TimeSpan left = profile.Holidays.LeaderboardGroupEndTime - profile.Time.GetUtcNow();
			countdownText.text = Math.Max(0, (int)Math.Ceiling(left.TotalSeconds)).ToString();
		}
	}
}
