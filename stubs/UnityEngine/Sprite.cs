// Stand-in for the Unity engine's Sprite (UnityEngine): an image asset; here a blank placeholder.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		internal Sprite(Rect rect)
		{
			this.rect = rect;
		}

		/// <summary>The sprite's rectangle in its texture, in pixels.</summary>
		public Rect rect { get; private set; }
	}
}
