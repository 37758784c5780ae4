using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of an obstacle.
/// </summary>
public class ObstacleView : MonoBehaviour
{
	public ObstacleModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static ObstacleView MakeView(ObstacleModel model, Transform parent, GameObjectPool pool)
	{
		string prefabPath = model.Definition != null ? model.Definition.prefab : null;
		if (string.IsNullOrEmpty(prefabPath))
		{
			return null;
		}
		ObstacleView prefab = ResourceCache.Load<ObstacleView>(prefabPath);
		if (prefab == null)
		{
			return null;
		}
		ObstacleView view = pool.TryGetC(prefab, parent);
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
	/// Plays the obstacle's explosion where it is.
	/// </summary>
	public void Explode()
	{
		// Obstacles have no explosion of their own in config: they burst with the shared impact.
		string explosionPath = "Sprites/Impacts/Impact";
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
