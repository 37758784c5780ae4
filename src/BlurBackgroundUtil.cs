using UnityEngine;

/// <summary>
/// Blurred captures of the screen, used behind dialogs.
/// </summary>
public static class BlurBackgroundUtil
{
	/// <summary>
	/// A blurred capture of what the screen shows, downscale times smaller than the screen:
	/// blurIterations passes of the blur shader (its pretty variant when prettyIfUsed), each
	/// spreading blurTextureDimension texels. displayAfterBlur uploads it at once, ready to show.
	/// </summary>
	public static Texture2D GetFullScreenBlurTexture(RootUI rootUI, int blurIterations, int downscale, float blurTextureDimension, bool displayAfterBlur, bool prettyIfUsed)
	{
		int width = Mathf.Max(1, Screen.width / downscale);
		int height = Mathf.Max(1, Screen.height / downscale);

		RenderTexture lastActive = RenderTexture.active;
		RenderTexture capture = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGB32);
		RenderTexture blurred = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGB32);
		Texture2D screen = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
		// With no active render texture the pixels are read from the screen.
		RenderTexture.active = null;
		screen.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
		screen.Apply();
		Graphics.Blit(screen, capture);
		GameObjectUtils.Destroy(screen);

		Material blur = new Material(Shader.Find(prettyIfUsed ? "Hidden/TorviNex/BlurPretty" : "Hidden/TorviNex/Blur"));
		blur.SetFloat("_BlurSize", blurTextureDimension);
		for (int i = 0; i < blurIterations; i++)
		{
			Graphics.Blit(capture, blurred, blur);
			Graphics.Blit(blurred, capture, blur);
		}

		Texture2D result = new Texture2D(width, height, TextureFormat.ARGB32, false);
		RenderTexture.active = capture;
		result.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
		result.wrapMode = TextureWrapMode.Clamp;
		if (displayAfterBlur)
		{
			result.Apply();
		}
		RenderTexture.active = lastActive;
		RenderTexture.ReleaseTemporary(capture);
		RenderTexture.ReleaseTemporary(blurred);
		return result;
	}
}
