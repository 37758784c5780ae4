// Stand-in for the maker's shared library GameObjectUtils (global): null-tolerant helpers and
// extensions for GameObjects and components.
using UnityEngine;

public static class GameObjectUtils
{
	/// <summary>Sets the object active or inactive; nothing happens when it is missing.</summary>
	public static void SetActiveIfExists(this GameObject gameObject, bool active)
	{
		if (gameObject != null)
		{
			gameObject.SetActive(active);
		}
	}

	/// <summary>Sets the component's GameObject active or inactive; nothing happens when it is missing.</summary>
	public static void SetActiveIfExists(this Component component, bool active)
	{
		if (component != null)
		{
			component.gameObject.SetActive(active);
		}
	}

	/// <summary>Sets each object of the array (that exists) active or inactive.</summary>
	public static void SetAllActive(this GameObject[] gameObjects, bool active)
	{
		if (gameObjects == null)
		{
			return;
		}
		foreach (GameObject gameObject in gameObjects)
		{
			gameObject.SetActiveIfExists(active);
		}
	}

	/// <summary>The GameObject's component of type T, added first when there is none.</summary>
	public static T AddMissingComponent<T>(this GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		if ((Object)component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}

	/// <summary>Destroys the object (at the end of the frame), if there is one.</summary>
	public static void Destroy(Object obj)
	{
		if (obj != null)
		{
			Object.Destroy(obj);
		}
	}

	/// <summary>Destroys every child GameObject of the component's GameObject.</summary>
	public static void DestroyChildren(this Component component)
	{
		if (component != null)
		{
			component.gameObject.DestroyChildren();
		}
	}

	/// <summary>Destroys every child GameObject of the GameObject (at the end of the frame).</summary>
	public static void DestroyChildren(this GameObject gameObject)
	{
		if (gameObject == null)
		{
			return;
		}
		Transform transform = gameObject.transform;
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(transform.GetChild(i).gameObject);
		}
	}
}
