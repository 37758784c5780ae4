using System;
using System.Collections;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// A vehicle drawn in the UI with a body, paint and livery.
/// </summary>
public class VehicleDisplayUI : MonoBehaviour
{
	/// <summary>
	/// Shows the body on the player's current vehicle.
	/// </summary>
	public void Set(VehicleBodyConfig body)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Loads and shows the vehicle; the enumerator ends when it is shown.
	/// </summary>
	public IEnumerator SetAsync(VehicleTemplate vehicle, VehicleBodyConfig body, SkinConfig paint, LiverySlot liverySlot)
	{
		throw new NotImplementedException();
	}
}
