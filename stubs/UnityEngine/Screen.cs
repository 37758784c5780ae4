// Stand-in for the Unity engine's Screen (UnityEngine): a portrait phone screen that shows
// nothing and holds its settings.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1080;

		public static int height { get; private set; } = 1920;

		public static float dpi { get { return 320f; } }

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
