// Stand-in for the Unity engine's Texture2D (UnityEngine): a texture that holds its size, format
// and pixels. LoadImage decodes PNG and JPEG (with StbImageSharp); EncodeToPNG writes a real PNG.
// Nothing is drawn here, so pixels read from a RenderTexture are blank.
using System;
using System.IO;
using System.IO.Compression;
using StbImageSharp;

namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		/// <summary>The pixels, row by row from the bottom row up, as the engine keeps them.</summary>
		Color32[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			this.format = textureFormat;
			this.pixels = new Color32[Math.Max(0, width) * Math.Max(0, height)];
		}

		public TextureFormat format { get; private set; }

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length != pixels.Length)
			{
				throw new ArgumentException("SetPixels32 needs " + pixels.Length + " colours.");
			}
			Array.Copy(colors, pixels, pixels.Length);
		}

		/// <summary>Copies pixels from the active RenderTexture, on which nothing is drawn here: the
		/// part of the rectangle inside this texture becomes blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			ReadPixels(source, destX, destY, true);
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			int w = (int)source.width;
			int h = (int)source.height;
			for (int y = Math.Max(0, destY); y < Math.Min(height, destY + h); y++)
			{
				for (int x = Math.Max(0, destX); x < Math.Min(width, destX + w); x++)
				{
					pixels[y * width + x] = new Color32(0, 0, 0, 0);
				}
			}
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		/// <summary>Decodes PNG or JPEG data into the texture, taking the image's size; false (the
		/// texture left as it was) when the data is neither.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return false;
			}
			ImageResult image;
			try
			{
				image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			width = image.Width;
			height = image.Height;
			pixels = new Color32[width * height];
			for (int y = 0; y < height; y++)
			{
				// The image's rows run top down, the texture's bottom up.
				int row = (height - 1 - y) * width * 4;
				for (int x = 0; x < width; x++)
				{
					int i = row + x * 4;
					pixels[y * width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
				}
			}
			return true;
		}

		/// <summary>The pixels as a PNG file (8-bit RGBA, not interlaced).</summary>
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[height * (1 + width * 4)];
			int at = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				raw[at++] = 0; // no filter
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					raw[at++] = c.r;
					raw[at++] = c.g;
					raw[at++] = c.b;
					raw[at++] = c.a;
				}
			}
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				zlib.Write(raw, 0, raw.Length);
			}

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)width);
			WriteBigEndian(header, 4, (uint)height);
			header[8] = 8; // bits per channel
			header[9] = 6; // RGBA
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream png, string type, byte[] data)
		{
			byte[] buffer = new byte[12 + data.Length];
			WriteBigEndian(buffer, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
			{
				buffer[4 + i] = (byte)type[i];
			}
			Array.Copy(data, 0, buffer, 8, data.Length);
			WriteBigEndian(buffer, 8 + data.Length, Crc32(buffer, 4, 4 + data.Length));
			png.Write(buffer, 0, buffer.Length);
		}

		static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static uint Crc32(byte[] buffer, int offset, int count)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= buffer[i];
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return ~crc;
		}
	}
}
