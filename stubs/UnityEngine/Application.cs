// Stand-in for the Unity engine's Application (UnityEngine): a player on Android, not the editor,
// with the data folder that the host sets. What the engine would answer from the built player
// (identifier, version, data folder) is answered about the program running here.
namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		/// <summary>The folder for saved data; the host sets it before the game starts.</summary>
		public static string persistentDataPath { get; set; }

		/// <summary>The folder of the game's data: here, the folder of the assemblies.</summary>
		public static string dataPath { get { return System.AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		/// <summary>The running application's identifier: here, the name of the program that hosts the game.</summary>
		public static string identifier
		{
			get
			{
				System.Reflection.Assembly entry = System.Reflection.Assembly.GetEntryAssembly();
				return entry != null ? entry.GetName().Name : "";
			}
		}

		/// <summary>The engine's version: here, the stand-in's own.</summary>
		public static string unityVersion
		{
			get { return "stand-in " + typeof(Application).Assembly.GetName().Version; }
		}

		public static int targetFrameRate { get; set; }

		/// <summary>The deep link the app was opened with (or the last one that opened it); empty
		/// when none.</summary>
		public static string absoluteURL { get; set; } = "";

		/// <summary>Raised when a deep link opens the running app.</summary>
		public static event System.Action<string> deepLinkActivated;

		/// <summary>Opens the app with the link, as the device does when the player follows one
		/// (the host's part).</summary>
		public static void ActivateDeepLink(string url)
		{
			absoluteURL = url;
			if (deepLinkActivated != null)
			{
				deepLinkActivated(url);
			}
		}

		/// <summary>Opens nothing here: the address goes to the log.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}
	}
}
