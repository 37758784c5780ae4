// Stand-in for the Unity engine's RenderTexture (UnityEngine): a render target that holds its
// size; nothing is drawn into it here.
namespace UnityEngine
{
	public sealed class RenderTexture : Texture
	{
		RenderTexture(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height)
		{
			return new RenderTexture(width, height);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}
}
