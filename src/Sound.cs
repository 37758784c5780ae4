using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's named sound effects. One instance lives on its own kept GameObject, with one
/// AudioSource a sound, its clip loaded from Resources by the sound's name.
/// </summary>
public class Sound : MonoBehaviour
{
	private static Sound instance;

	private readonly Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

	/// <summary>
	/// Creates the sound player on first use and returns the one instance afterwards.
	/// </summary>
	public static Sound EnsureInitialized()
	{
		if (instance == null)
		{
			var go = new GameObject("Sound", typeof(Sound));
			DontDestroyOnLoad(go);
			instance = go.GetComponent<Sound>();
		}
		return instance;
	}

	public void Play(string soundName)
	{
		AudioSource source;
		if (!sources.TryGetValue(soundName, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>(soundName);
			sources[soundName] = source;
		}
		source.Play();
	}

	public void Stop(string soundName)
	{
		AudioSource source;
		if (sources.TryGetValue(soundName, out source))
		{
			source.Stop();
		}
	}
}
