using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of a drone that flies with the player's vehicle.
/// </summary>
public class DroneView : MonoBehaviour
{
	public DroneModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static DroneView MakeView(DroneModel model, Transform parent, GameObjectPool pool)
	{
		var template = model.Definition != null ? GameConfigHandler.Instance.Data.GetDroneDatabaseById(model.Definition.Template) : null;
		if (template == null || string.IsNullOrEmpty(template.prefab))
		{
			return null;
		}
		DroneView prefab = ResourceCache.Load<DroneView>(template.prefab);
		if (prefab == null)
		{
			return null;
		}
		DroneView view = pool.TryGetC(prefab, parent);
		view.Model = model;
		view.Tick(0f);
		return view;
	}

	/// <summary>
	/// Follows its model along the road.
	/// </summary>
	public void Tick(float deltaTime)
	{
		this.transform.position = new Vector3(this.Model.Runner.Position, 0f, this.Model.Runner.Distance);
	}

	/// <summary>
	/// Removes the drone's view (drones are not handed back to the pool).
	/// </summary>
	public void Destroy()
	{
		Destroy(this.gameObject);
	}
}
