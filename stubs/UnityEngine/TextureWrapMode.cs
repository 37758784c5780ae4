// Stand-in for the Unity engine's TextureWrapMode (UnityEngine).
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}
}
