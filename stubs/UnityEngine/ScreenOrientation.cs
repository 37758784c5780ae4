// Stand-in for the Unity engine's ScreenOrientation (UnityEngine).
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Portrait = 1
	}
}
