// Stand-in for the Unity engine's Renderer (UnityEngine): holds how it would draw; draws nothing here.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public string sortingLayerName { get; set; } = "Default";

		public int sortingOrder { get; set; }

		public Material sharedMaterial { get; set; }
	}
}
