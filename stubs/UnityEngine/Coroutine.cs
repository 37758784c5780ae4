// Stand-in for the Unity engine's Coroutine (UnityEngine): the handle of a running coroutine.
namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal Coroutine()
		{
		}
	}
}
