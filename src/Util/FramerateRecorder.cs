using System.Collections.Generic;
using UnityEngine;

namespace Util
{
	/// <summary>
	/// Records frame times while enabled, for the race's performance report.
	/// </summary>
	public class FramerateRecorder : MonoBehaviour
	{
		private readonly List<float> frameTimes = new List<float>();

		private void Update()
		{
			this.frameTimes.Add(Time.unscaledDeltaTime);
		}

		/// <summary>
		/// Forgets the frames recorded so far.
		/// </summary>
		public void Reset()
		{
			this.frameTimes.Clear();
		}

		/// <summary>
		/// The frame statistics of the recorded frames, as sent with the performance data.
		/// </summary>
		public Dictionary<string, object> GetStats()
		{
			float total = 0f;
			float longest = 0f;
			foreach (float frameTime in this.frameTimes)
			{
				total += frameTime;
				longest = Mathf.Max(longest, frameTime);
			}
			int frames = this.frameTimes.Count;
			return new Dictionary<string, object>
			{
				{ "frames", frames },
				{ "avgFps", total > 0f ? frames / total : 0f },
				{ "minFps", longest > 0f ? 1f / longest : 0f }
			};
		}
	}
}
