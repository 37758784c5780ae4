// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): key-value settings kept in memory
// and written by Save to PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";

		static Dictionary<string, object> values;
		static string loadedFrom;

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || loadedFrom != path)
				{
					values = new Dictionary<string, object>();
					loadedFrom = path;
					if (path != null && File.Exists(path))
					{
						values = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>();
					}
				}
				return values;
			}
		}

		static string FilePath
		{
			get
			{
				string folder = Application.persistentDataPath;
				return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, FileName);
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = (long)value;
		}

		/// <summary>Drops the settings held in memory; the next use reads the file again (a new launch).</summary>
		internal static void Forget()
		{
			values = null;
			loadedFrom = null;
		}

		/// <summary>Writes every setting to the file (kept in memory only while the host has set no folder).</summary>
		public static void Save()
		{
			string path = FilePath;
			if (path == null)
			{
				return;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}
	}
}
