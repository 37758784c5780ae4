// Stand-in for the Unity engine's AudioClip (UnityEngine): a sound asset; here a blank placeholder.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}
}
