// Stand-in for the Unity engine's WaitForSeconds (UnityEngine): makes a coroutine wait for
// seconds of scaled time.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
