using System;
using UnityEngine;

/// <summary>
/// Plays the game's named sound effects. One instance lives on its own kept GameObject.
/// </summary>
public class Sound : MonoBehaviour
{
	private static Sound instance;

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
		throw new NotImplementedException();
	}

	public void Stop(string soundName)
	{
		throw new NotImplementedException();
	}
}
