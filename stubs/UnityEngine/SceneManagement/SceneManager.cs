// Stand-in for the Unity engine's SceneManager (UnityEngine.SceneManagement).
using System;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the scene, destroying every root object not kept by DontDestroyOnLoad.</summary>
		public static void LoadScene(string sceneName)
		{
			throw new NotImplementedException();
		}
	}
}
