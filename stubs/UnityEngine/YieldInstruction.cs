// Stand-in for the Unity engine's YieldInstruction (UnityEngine): the base of what a coroutine
// waits on.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
