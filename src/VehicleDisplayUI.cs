using System.Collections;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// A vehicle drawn in the UI with a body, paint and livery: the vehicle's prefab is loaded under
/// VehicleRoot, replacing the one shown before.
/// </summary>
public class VehicleDisplayUI : MonoBehaviour
{
	public Transform VehicleRoot;

	private GameObject shownVehicle;

	public VehicleTemplate Vehicle { get; private set; }
	public VehicleBodyConfig Body { get; private set; }
	public SkinConfig Paint { get; private set; }
	public LiverySlot Livery { get; private set; }

	/// <summary>
	/// Shows the body on the player's current vehicle.
	/// </summary>
	public void Set(VehicleBodyConfig body)
	{
		IPlayerGarage garage = App.Instance.Profile.Garage;
		StartCoroutine(SetAsync(garage.GetCurrentVehicleTemplate(), body, garage.GetActiveSkin(), garage.GetActiveLivery()));
	}

	/// <summary>
	/// Loads and shows the vehicle; the enumerator ends when it is shown.
	/// </summary>
	public IEnumerator SetAsync(VehicleTemplate vehicle, VehicleBodyConfig body, SkinConfig paint, LiverySlot liverySlot)
	{
		Vehicle = vehicle;
		Body = body;
		Paint = paint;
		Livery = liverySlot;

		if (shownVehicle != null)
		{
			Destroy(shownVehicle);
			shownVehicle = null;
		}
		if (vehicle == null)
		{
			yield break;
		}

		GameObject prefab = ResourceCache.Load<GameObject>(vehicle.prefab);
		// Loading takes a frame, as an asynchronous load would.
		yield return null;
		if (prefab != null && Vehicle == vehicle)
		{
			shownVehicle = Instantiate(prefab, VehicleRoot, false);
		}
	}
}
