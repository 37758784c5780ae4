// Stand-in for the Unity engine's Texture (UnityEngine): an image of a size; nothing is drawn here.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; protected set; }

		public virtual int height { get; protected set; }

		public TextureWrapMode wrapMode { get; set; }
	}
}
