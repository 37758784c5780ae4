// Stand-in for the Unity engine's KeyCode (UnityEngine): the keys the game names, with the
// engine's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Tab = 9,
		Escape = 27,
		C = 99,
		I = 105,
		K = 107,
		N = 110
	}
}
