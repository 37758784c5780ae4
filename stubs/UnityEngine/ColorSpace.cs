// Stand-in for the Unity engine's ColorSpace (UnityEngine).
namespace UnityEngine
{
	public enum ColorSpace
	{
		Gamma = 0,
		Linear = 1
	}
}
