using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The race view of a projectile.
/// </summary>
public class BulletView : MonoBehaviour
{
	public ProjectileModel Model { get; private set; }

	/// <summary>
	/// Takes a view for the model from the pool (or makes one) under parent; may return null.
	/// </summary>
	public static BulletView MakeView(ProjectileModel model, Transform parent, GameObjectPool pool)
	{
		string prefabPath = model.Definition != null ? model.Definition.prefab : null;
		if (string.IsNullOrEmpty(prefabPath))
		{
			return null;
		}
		BulletView prefab = ResourceCache.Load<BulletView>(prefabPath);
		if (prefab == null)
		{
			return null;
		}
		BulletView view = pool.TryGetC(prefab, parent);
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
