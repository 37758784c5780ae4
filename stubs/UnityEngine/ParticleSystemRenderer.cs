// Stand-in for the Unity engine's ParticleSystemRenderer (UnityEngine).
namespace UnityEngine
{
	public sealed class ParticleSystemRenderer : Renderer
	{
	}
}
