using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of a vehicle: follows its model, shows its skin, armour and damage.
/// </summary>
public class VehicleView : MonoBehaviour
{
	public VehicleModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static VehicleView MakeView(VehicleModel model, Transform parent, GameObjectPool pool)
	{
		string prefabPath = model.Template != null ? model.Template.prefab : null;
		if (string.IsNullOrEmpty(prefabPath))
		{
			return null;
		}
		VehicleView prefab = ResourceCache.Load<VehicleView>(prefabPath);
		if (prefab == null)
		{
			return null;
		}
		VehicleView view = pool.TryGetC(prefab, parent);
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
	/// Plays the vehicle's explosion where it is.
	/// </summary>
	public void Explode()
	{
		string explosionPath = this.Model.Template.explosionPrefab;
		if (string.IsNullOrEmpty(explosionPath))
		{
			return;
		}
		GameObject explosion = ResourceCache.Load<GameObject>(explosionPath);
		if (explosion != null)
		{
			GameObject played = Instantiate(explosion);
			played.transform.position = this.transform.position;
		}
	}
}
