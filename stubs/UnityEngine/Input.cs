// Stand-in for the Unity engine's Input (UnityEngine): there is no keyboard, mouse or touch
// here, so nothing is ever pressed.
namespace UnityEngine
{
	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;

		public static bool GetKey(KeyCode key) { return false; }

		public static bool GetKeyDown(KeyCode key) { return false; }

		public static bool GetMouseButtonDown(int button) { return false; }
	}
}
