// Stand-in for the maker's JPEG loader component (com.torvinex.jpeg): loads a JPEG picture into
// the UI element beside it.
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.jpeg
{
	public class JpegLoader : MonoBehaviour
	{
		/// <summary>The picture's JPEG bytes.</summary>
		public TextAsset Jpeg;

		/// <summary>Decodes the picture into a texture shown by the RawImage beside this component;
		/// logs and leaves the image as it was when there is no picture or its data is not an image.</summary>
		public void Load()
		{
			RawImage image = GetComponent<RawImage>();
			if (image == null)
			{
				Debug.LogWarning("JpegLoader on " + name + " has no RawImage beside it.");
				return;
			}
			Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
			if (Jpeg == null || !texture.LoadImage(Jpeg.bytes))
			{
				Debug.LogWarning("JpegLoader on " + name + " has no JPEG to load.");
				Destroy(texture);
				return;
			}
			texture.wrapMode = TextureWrapMode.Clamp;
			image.texture = texture;
		}
	}
}
