using System;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// Which livery slots a skin or vehicle has, and the colours of a skin on a vehicle material.
/// </summary>
public static class VehicleSpriteUtil
{
	/// <summary>
	/// Whether the skin paints this slot: its liveries are a bit mask indexed by slot.
	/// </summary>
	public static bool IsLiveryValid(SkinConfig skin, LiverySlot livery)
	{
		return (skin.liveries & (1 << (int)livery)) != 0;
	}

	/// <summary>
	/// The slots the skin paints, in slot order.
	/// </summary>
	public static LiverySlot[] GetValidLiveries(SkinConfig skin)
	{
		return Array.FindAll((LiverySlot[])Enum.GetValues(typeof(LiverySlot)), livery => IsLiveryValid(skin, livery));
	}

	/// <summary>
	/// Whether the vehicle has a livery mask for the slot: its liveries are indexed by slot.
	/// </summary>
	public static bool HasLivery(VehicleTemplate vehicle, LiverySlot livery)
	{
		int slot = (int)livery;
		return vehicle != null && vehicle.liveries != null && slot < vehicle.liveries.Length
			&& vehicle.liveries[slot] != null && !string.IsNullOrEmpty(vehicle.liveries[slot].mask);
	}

	/// <summary>
	/// Sets the mask, specular map, the three skin colours and the brightness on the target
	/// material, starting from the source material. The colour names are those TextureUtils
	/// sets on a vehicle's material.
	/// </summary>
	public static void SetupColours(Material source, Texture2D mask, Texture2D specular, Color colour1, Color colour2, Color colour3, float brightness, Material target)
	{
		if (source != target)
		{
			target.CopyPropertiesFromMaterial(source);
		}
		TextureUtils.UpdateCustomMaterial(target, mask, colour1, colour2, colour3);
		target.SetTexture("_SpecTex", specular);
		target.SetFloat("_Brightness", brightness);
	}
}
