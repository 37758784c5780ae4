// Stand-in for the Unity engine's SceneManager (UnityEngine.SceneManagement). Scenes are engine
// assets that are not written here: a scene is what the host registers for its name through
// EngineLoop.AddScene, and an unknown scene is empty.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the scene at the start of the next frame, destroying every root object
		/// not kept by DontDestroyOnLoad.</summary>
		public static void LoadScene(string sceneName)
		{
			EngineRuntime.LoadScene(sceneName);
		}
	}
}
