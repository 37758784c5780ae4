// Stand-in for the Unity engine's WaitForSecondsRealtime (UnityEngine): makes a coroutine wait for
// seconds of unscaled time.
namespace UnityEngine
{
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float waitUntil = -1f;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public float waitTime { get; set; }

		/// <summary>The wait starts when the coroutine first asks.</summary>
		public override bool keepWaiting
		{
			get
			{
				if (waitUntil < 0f)
				{
					waitUntil = Time.realtimeSinceStartup + waitTime;
				}
				if (Time.realtimeSinceStartup < waitUntil)
				{
					return true;
				}
				waitUntil = -1f;
				return false;
			}
		}
	}
}
