// Stand-in for the DOTween library's Debugger (DG.Tweening.Core): how much DOTween writes to the log
// (0 errors only, 1 warnings too, 2 everything).
namespace DG.Tweening.Core
{
	public static class Debugger
	{
		public static int logPriority;

		internal static void LogWarning(object message)
		{
			if (logPriority >= 1)
			{
				UnityEngine.Debug.LogWarning("DOTween ► " + message);
			}
		}

		internal static void LogVerbose(object message)
		{
			if (logPriority >= 2)
			{
				UnityEngine.Debug.Log("DOTween ► " + message);
			}
		}
	}
}
