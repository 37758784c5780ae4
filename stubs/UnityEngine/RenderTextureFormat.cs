// Stand-in for the Unity engine's RenderTextureFormat (UnityEngine).
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}
}
