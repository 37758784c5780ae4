// Stand-in for the Unity engine's Space (UnityEngine): the space a rotation is given in.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
