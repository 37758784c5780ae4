// Stand-in for the Unity engine's GridLayoutGroup (UnityEngine.UI): a grid layout that holds its
// cell size, spacing and column constraint.
namespace UnityEngine.UI
{
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

		public Vector2 spacing { get; set; } = Vector2.zero;

		public Constraint constraint { get; set; } = Constraint.Flexible;

		public int constraintCount { get; set; } = 2;

		public enum Constraint
		{
			Flexible = 0,
			FixedColumnCount = 1,
			FixedRowCount = 2
		}
	}
}
