// Stand-in for the Unity engine's Input (UnityEngine): there is no keyboard, mouse or touch
// here, so nothing is ever pressed unless a caller (a test, or the host's hold act) moves the
// pointer with SetPointer.
namespace UnityEngine
{
	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;

		public static bool GetKey(KeyCode key) { return false; }

		public static bool GetKeyDown(KeyCode key) { return false; }

		public static bool GetMouseButtonDown(int button) { return false; }

		private static bool pointerHeld;

		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButton(int button) { return button == 0 && pointerHeld; }

		/// <summary>
		/// Holds the primary pointer down at a screen position, or releases it.
		/// </summary>
		public static void SetPointer(bool held, Vector3 position)
		{
			pointerHeld = held;
			mousePosition = position;
		}
	}
}
