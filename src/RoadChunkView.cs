using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of a piece of road (or a road overlay).
/// </summary>
public class RoadChunkView : MonoBehaviour
{
	public RoadChunkModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static RoadChunkView MakeView(RoadChunkModel model, Transform parent, GameObjectPool pool)
	{
		string prefabPath = model.Template != null ? model.Template.prefab : null;
		if (string.IsNullOrEmpty(prefabPath))
		{
			return null;
		}
		RoadChunkView prefab = ResourceCache.Load<RoadChunkView>(prefabPath);
		if (prefab == null)
		{
			return null;
		}
		RoadChunkView view = pool.TryGetC(prefab, parent);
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
