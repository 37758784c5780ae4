// Stand-in for the maker's shared library ResourceCache (global): Resources.Load with the loaded
// assets kept for the scene, or for good, so a path is loaded once.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ResourceCache
{
	/// <summary>How long a loaded asset is kept: until Clear(Scene), or until Clear(Permanent).</summary>
	public enum Scope
	{
		Permanent,
		Scene,
	}

	static readonly Dictionary<Scope, Dictionary<string, Object>> cache = new Dictionary<Scope, Dictionary<string, Object>>
	{
		{ Scope.Permanent, new Dictionary<string, Object>() },
		{ Scope.Scene, new Dictionary<string, Object>() },
	};

	/// <summary>The asset of type T at the path under Resources, or null when there is none.</summary>
	public static T Load<T>(string path, Scope scope = Scope.Scene) where T : Object
	{
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		string key = typeof(T).FullName + ":" + path;
		Object cached;
		foreach (Dictionary<string, Object> entries in cache.Values)
		{
			if (entries.TryGetValue(key, out cached) && cached != null)
			{
				return (T)cached;
			}
		}
		T asset = Resources.Load<T>(path);
		if (asset != null)
		{
			cache[scope][key] = asset;
		}
		return asset;
	}

	/// <summary>Shows the sprite at the path in the image; a missing image is left alone.</summary>
	public static void LoadSpriteIntoImage(string path, Image image, Scope scope = Scope.Scene)
	{
		if (image == null)
		{
			return;
		}
		image.sprite = Load<Sprite>(path, scope);
	}

	/// <summary>Forgets the assets kept for that scope.</summary>
	public static void Clear(Scope scope)
	{
		cache[scope].Clear();
	}
}
