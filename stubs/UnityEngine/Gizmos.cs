// Stand-in for the Unity engine's Gizmos (UnityEngine): the editor's debug drawing; draws nothing here.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
