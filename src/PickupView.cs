using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of a pickup (the boosted look when the session boosts it).
/// </summary>
public class PickupView : MonoBehaviour
{
	public PickupModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static PickupView MakeView(PickupModel model, Transform parent, GameObjectPool pool, GameSessionModel gameSession)
	{
		string prefabPath = model.Definition != null ? model.Definition.prefab : null;
		if (string.IsNullOrEmpty(prefabPath))
		{
			return null;
		}
		PickupView prefab = ResourceCache.Load<PickupView>(prefabPath);
		if (prefab == null)
		{
			return null;
		}
		PickupView view = pool.TryGetC(prefab, parent);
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
}
