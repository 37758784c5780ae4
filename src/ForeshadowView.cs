using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// The warning shown ahead of an incoming obstacle, made only for obstacles that have one.
/// </summary>
public class ForeshadowView : MonoBehaviour
{
	/// <summary>
	/// The sprite that shows the obstacle that is coming; none when the warning has no picture.
	/// </summary>
	public SpriteRenderer ObstacleSprite;

	public ObstacleModel Model { get; private set; }

	/// <summary>
	/// Takes a foreshadow view for the obstacle from the pool under parent; null when the obstacle
	/// has no foreshadow.
	/// </summary>
	public static ForeshadowView MakeView(ObstacleModel model, Transform parent, GameObjectPool pool)
	{
		if (model.Definition == null || string.IsNullOrEmpty(model.Definition.foreshadowPrefab))
		{
			return null;
		}
		ForeshadowView prefab = ResourceCache.Load<ForeshadowView>(model.Definition.foreshadowPrefab);
		if (prefab == null)
		{
			return null;
		}
		ForeshadowView view = pool.TryGetC(prefab, parent);
		view.Model = model;
		view.Tick(0f);
		return view;
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// Stands where the obstacle will come onto the road.
	/// </summary>
	public virtual void Tick(float deltaTime)
	{
		this.transform.position = new Vector3(this.Model.ForeshadowRunner.Position, 0f, this.Model.ForeshadowRunner.Distance);
	}

	/// <summary>
	/// Shows the sprite of the obstacle that is coming.
	/// </summary>
	protected void UpdateSprite()
	{
		if (this.ObstacleSprite == null)
		{
			return;
		}
		SpriteRenderer obstacle = ResourceCache.Load<SpriteRenderer>(this.Model.Definition.prefab);
		if (obstacle != null)
		{
			this.ObstacleSprite.sprite = obstacle.sprite;
		}
	}
}
