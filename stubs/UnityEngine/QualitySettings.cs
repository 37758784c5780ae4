// Stand-in for the Unity engine's QualitySettings (UnityEngine): holds its settings; the game
// is set up for the linear colour space.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }

		public static ColorSpace activeColorSpace { get { return ColorSpace.Linear; } }
	}
}
