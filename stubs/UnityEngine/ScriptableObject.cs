// Stand-in for the Unity engine's ScriptableObject (UnityEngine): a data asset.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
