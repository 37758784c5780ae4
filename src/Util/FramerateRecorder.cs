using System;
using System.Collections.Generic;
using UnityEngine;

namespace Util
{
	/// <summary>
	/// Records frame times while enabled, for the race's performance report.
	/// </summary>
	public class FramerateRecorder : MonoBehaviour
	{
		/// <summary>
		/// Forgets the frames recorded so far.
		/// </summary>
		public void Reset()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The frame statistics of the recorded frames, as sent with the performance data.
		/// </summary>
		public Dictionary<string, object> GetStats()
		{
			throw new NotImplementedException();
		}
	}
}
