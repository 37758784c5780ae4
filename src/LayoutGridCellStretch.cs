/*
 * Resizes the cells of the GridLayoutGroup on the same object so that a whole number of columns
 * fills the rect's width. It runs on start, whenever the rect's size changes, and also in edit
 * mode. The column count is how many cells of at least minWidth, plus spacing, fit in the padded
 * width, clamped between minColumns and maxColumns.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(GridLayoutGroup))]
public class LayoutGridCellStretch : UIBehaviour
{
	[SerializeField] private float minWidth = 0;
	[SerializeField] private int minColumns = 1;
	[SerializeField] private int maxColumns = 3;

	private GridLayoutGroup grid;
	private RectTransform rectTransform;
	private float drawnWidth;

	protected override void Awake()
	{
		grid = GetComponent<GridLayoutGroup>();
		rectTransform = GetComponent<RectTransform>();
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		if (grid)
		{
			UpdateCellSize();
		}
	}

	protected override void OnRectTransformDimensionsChange()
	{
		base.OnRectTransformDimensionsChange();
		if (grid)
		{
			UpdateCellSize();
		}
	}

	private void UpdateCellSize()
	{
		Rect rect = rectTransform.rect;

		float width = rect.width;

		// Skips the recalculation when the width is the same as on the last run.
		if (drawnWidth == width)
		{
			return;
		}
		drawnWidth = width;
		
		// A minWidth below 1 is replaced by the grid's current cell width, or 1 if that is
		// smaller, and the new value stays in the field.
		if (minWidth < 1f)
		{
			minWidth = Mathf.Max(1f, grid.cellSize.x);
		}

		var padding = grid.padding.horizontal;
		float spacing = grid.spacing.x;
		float availableWidth = (rect.width - padding);
		float totalWidth = Mathf.Max(1f, minWidth) + spacing;
		// Example: width 500, padding 20, spacing 10 and minWidth 100 give an available width of
		// 480. 480 / 110 floors to 4 columns, which maxColumns 3 clamps to 3. The cell width is
		// then (480 - 20) / 3 ≈ 153.3.
		int columns = Mathf.Clamp(Mathf.FloorToInt(availableWidth / totalWidth), Mathf.Max(1, minColumns), Mathf.Max(1, maxColumns));
		float cellWidth = (availableWidth - spacing * (columns - 1)) / columns;

		// A cell width of zero or less, for example when padding and spacing exceed the rect,
		// leaves the grid unchanged.
		if (cellWidth > 0)
		{
			grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
			grid.constraintCount = columns;
			Vector2 cellSize = grid.cellSize;
			cellSize.x = cellWidth;
			grid.cellSize = cellSize;
		}
	}
}
