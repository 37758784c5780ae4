using System;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// Which livery slots a skin or vehicle has, and the colours of a skin on a vehicle material.
/// </summary>
public static class VehicleSpriteUtil
{
	public static bool IsLiveryValid(SkinConfig skin, LiverySlot livery)
	{
		throw new NotImplementedException();
	}

	public static LiverySlot[] GetValidLiveries(SkinConfig skin)
	{
		throw new NotImplementedException();
	}

	public static bool HasLivery(VehicleTemplate vehicle, LiverySlot livery)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Sets the mask, specular map, the three skin colours and the brightness on the target
	/// material, starting from the source material.
	/// </summary>
	public static void SetupColours(Material source, Texture2D mask, Texture2D specular, Color colour1, Color colour2, Color colour3, float brightness, Material target)
	{
		throw new NotImplementedException();
	}
}
