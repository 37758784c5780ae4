// Stand-in for the Unity engine's Texture2D (UnityEngine): a texture that holds its size and
// format; its pixels are not kept, since nothing is drawn here.
using System;

namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			this.format = textureFormat;
		}

		public TextureFormat format { get; private set; }

		public void SetPixels32(Color32[] colors)
		{
		}

		/// <summary>Copies pixels from the active RenderTexture, which holds nothing here.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		/// <summary>Decodes PNG or JPEG data into the texture, taking the image's size.</summary>
		public bool LoadImage(byte[] data)
		{
			throw new NotImplementedException();
		}

		public byte[] EncodeToPNG()
		{
			throw new NotImplementedException();
		}
	}
}
