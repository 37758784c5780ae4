// Stand-in for the Unity engine's Application (UnityEngine): a player on Android, not the editor,
// with the data folder that the host sets.
namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		/// <summary>The folder for saved data; the host sets it before the game starts.</summary>
		public static string persistentDataPath { get; set; }

		public static string dataPath { get { throw new System.NotImplementedException(); } }

		public static string identifier { get { throw new System.NotImplementedException(); } }

		public static string unityVersion { get { throw new System.NotImplementedException(); } }

		public static int targetFrameRate { get; set; }

		/// <summary>Opens nothing here: the address goes to the log.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}
	}
}
