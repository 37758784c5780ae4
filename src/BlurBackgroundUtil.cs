using System;
using UnityEngine;

/// <summary>
/// Blurred captures of the screen, used behind dialogs.
/// </summary>
public static class BlurBackgroundUtil
{
	/// <summary>
	/// A blurred capture of the whole UI; displayAfterBlur shows it behind the dialogs at once.
	/// </summary>
	public static Texture2D GetFullScreenBlurTexture(RootUI rootUI, int blurIterations, int downscale, float blurTextureDimension, bool displayAfterBlur, bool prettyIfUsed)
	{
		throw new NotImplementedException();
	}
}
