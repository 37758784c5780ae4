// Stand-in for the Unity engine's Resources (UnityEngine): loads the game's assets by path from
// the Resources folder copied next to the assemblies (the game's src/Resources). Text and bytes
// (<path>.json, .txt, .bytes) load as TextAsset; a prefab is <path>.prefab.json or a blank
// placeholder (see BlankAssets); a ScriptableObject reads its serialized fields from
// <path>.asset.json or <path>.json, else is blank; sprites, textures, materials and audio clips
// are blank. A path loads the same asset each time, as in the engine.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] TextExtensions = { ".json", ".txt", ".bytes" };

		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>The folder the resources are read from.</summary>
		static string Folder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			string prefabFile = FilePath(path, ".prefab.json");
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || (type == typeof(Object) && File.Exists(prefabFile)))
			{
				return LoadPrefab(path, type, prefabFile);
			}
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				TextAsset text = LoadText(path);
				if (text != null || type == typeof(TextAsset))
				{
					return text;
				}
				return LoadPrefab(path, typeof(GameObject), prefabFile);
			}
			string key = type.FullName + ":" + path;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset)
			{
				return asset;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				asset = LoadScriptableObject(path, type);
			}
			else
			{
				asset = BlankAssets.NewAsset(type, LastPart(path));
			}
			loaded[key] = asset;
			return asset;
		}

		static Object LoadPrefab(string path, Type type, string prefabFile)
		{
			string key = "prefab:" + path;
			Object asset;
			GameObject root;
			if (loaded.TryGetValue(key, out asset) && asset)
			{
				root = (GameObject)asset;
			}
			else
			{
				root = File.Exists(prefabFile) ? BlankAssets.FromJson(LastPart(path), File.ReadAllText(prefabFile)) : BlankAssets.NewPlaceholder(LastPart(path));
				loaded[key] = root;
			}
			if (!typeof(Component).IsAssignableFrom(type))
			{
				return root;
			}
			Component component = root.GetComponent(type);
			if (component == null)
			{
				Debug.LogWarning("Resources.Load: the prefab " + path + " has no " + type.Name);
			}
			return component;
		}

		static TextAsset LoadText(string path)
		{
			string key = "text:" + path;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset)
			{
				return (TextAsset)asset;
			}
			foreach (string extension in TextExtensions)
			{
				string file = FilePath(path, extension);
				if (File.Exists(file))
				{
					TextAsset text = new TextAsset(File.ReadAllBytes(file));
					text.name = LastPart(path);
					loaded[key] = text;
					return text;
				}
			}
			return null;
		}

		static Object LoadScriptableObject(string path, Type type)
		{
			Object asset = BlankAssets.NewAsset(type, LastPart(path));
			string file = FilePath(path, ".asset.json");
			if (!File.Exists(file))
			{
				file = FilePath(path, ".json");
			}
			if (File.Exists(file))
			{
				JsonConvert.PopulateObject(File.ReadAllText(file), asset, new JsonSerializerSettings { ContractResolver = SerializedFieldsResolver.Instance });
			}
			BlankAssets.Fill(asset, null, 1);
			return asset;
		}

		static string FilePath(string path, string extension)
		{
			return Path.Combine(Folder, path.Replace('/', Path.DirectorySeparatorChar) + extension);
		}

		static string LastPart(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}
	}
}
