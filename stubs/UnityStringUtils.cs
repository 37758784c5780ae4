// Stand-in for the maker's shared library UnityStringUtils (global): colours to and from hex text.
using System.Globalization;
using UnityEngine;

public static class UnityStringUtils
{
	/// <summary>Reads "RRGGBB" or "RRGGBBAA", with or without a leading '#'. Text that is no colour
	/// gives white, the tint that leaves what it colours unchanged, and a warning in the log.</summary>
	public static Color GetColorFromHexString(string hex)
	{
		Color color;
		if (!string.IsNullOrEmpty(hex))
		{
			string text = hex.Trim();
			if (!text.StartsWith("#")) text = "#" + text;
			if ((text.Length == 7 || text.Length == 9) && ColorUtility.TryParseHtmlString(text, out color))
			{
				return color;
			}
		}
		Logger.WarnCh("UnityStringUtils", "Not a hex colour:", hex == null ? "null" : "'" + hex + "'");
		return Color.white;
	}

	public static Color32 GetColor32FromHexString(string hex)
	{
		return GetColorFromHexString(hex);
	}

	/// <summary>"RRGGBB" in upper case, followed by "AA" when the colour is not opaque.</summary>
	public static string GetHexFromColor(Color color)
	{
		string hex = Byte(color.r) + Byte(color.g) + Byte(color.b);
		if (color.a < 1f) hex += Byte(color.a);
		return hex;
	}

	static string Byte(float channel)
	{
		int value = Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f);
		return value.ToString("X2", CultureInfo.InvariantCulture);
	}
}
