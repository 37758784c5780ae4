// Stand-in for the Unity engine's RuntimePlatform (UnityEngine): the platforms the game names,
// with the engine's values.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}
}
