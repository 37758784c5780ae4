// Stand-in for the Unity engine's SpriteRenderer (UnityEngine): holds its sprite.
namespace UnityEngine
{
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}
}
