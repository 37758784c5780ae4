using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;

/// <summary>
/// Lookups on vehicles: the config of a vehicle profile and its body, and weapon hardpoint
/// positions.
/// </summary>
public static class VehicleUtil
{
	public static VehicleTemplate GetVehicleTemplate(VehicleProfileTO vehicle)
	{
		return vehicle != null ? GameConfigHandler.Instance.GetVehicleById(vehicle.Template) : null;
	}

	/// <summary>
	/// The body attached to the vehicle, or null.
	/// </summary>
	public static VehicleBodyConfig GetVehicleBodyConfig(VehicleProfileTO vehicle)
	{
		return vehicle != null && vehicle.CurrentBody != 0 ? GameConfigHandler.Instance.Data.GetVehicleBodyConfigById(vehicle.CurrentBody) : null;
	}

	/// <summary>
	/// Where a hardpoint's shots start relative to the vehicle, after the override if there is
	/// one. The override holds no position here, so the hardpoint's own offsets are used.
	/// </summary>
	public static Vector3 GetHardpointOffset(WeaponHardpointItem hardpoint, WeaponSystemHardpointOverride hardpointOverride)
	{
		return new Vector3(hardpoint.positionOffset, hardpoint.distanceOffset, 0f);
	}
}
