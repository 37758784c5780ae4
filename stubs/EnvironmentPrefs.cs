// Stand-in for the maker's login library's EnvironmentPrefs (global): the selected server
// environment ("local" unless set) and settings kept apart for each environment, in PlayerPrefs.
using UnityEngine;

public static class EnvironmentPrefs
{
	const string EnvironmentKey = "EnvironmentPrefs.environment";
	const string DefaultEnvironment = "local";

	/// <summary>The name of the selected environment.</summary>
	public static string environment
	{
		get { return PlayerPrefs.GetString(EnvironmentKey, DefaultEnvironment); }
		set { PlayerPrefs.SetString(EnvironmentKey, value); }
	}

	/// <summary>The selected environment's setting under the key, or the default.</summary>
	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(KeyFor(key), defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(KeyFor(key), value);
	}

	static string KeyFor(string key)
	{
		return environment + "." + key;
	}
}
