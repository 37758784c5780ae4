// Stand-in for the Unity engine's RawImage (UnityEngine.UI): shows a texture; holds the texture
// and the part of it shown.
namespace UnityEngine.UI
{
	public class RawImage : Graphic
	{
		public Texture texture { get; set; }

		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}
}
