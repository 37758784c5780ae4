// Stand-in for the Unity engine's RectTransform (UnityEngine): the Transform of a UI element, a
// rectangle placed by anchors in its parent's rectangle.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
		Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
		Vector2 pivotValue = new Vector2(0.5f, 0.5f);
		Vector2 sizeDeltaValue = new Vector2(100f, 100f);

		internal RectTransform()
		{
		}

		public Vector2 anchorMin
		{
			get { return anchorMinValue; }
			set { Vector2 anchored = anchoredPosition; anchorMinValue = value; anchoredPosition = anchored; }
		}

		public Vector2 anchorMax
		{
			get { return anchorMaxValue; }
			set { Vector2 anchored = anchoredPosition; anchorMaxValue = value; anchoredPosition = anchored; }
		}

		public Vector2 pivot
		{
			get { return pivotValue; }
			set { Vector2 anchored = anchoredPosition; pivotValue = value; anchoredPosition = anchored; }
		}

		/// <summary>The size beyond the distance between the anchors.</summary>
		public Vector2 sizeDelta
		{
			get { return sizeDeltaValue; }
			set
			{
				bool changed = sizeDeltaValue.x != value.x || sizeDeltaValue.y != value.y;
				sizeDeltaValue = value;
				if (changed)
				{
					DimensionsChanged(this);
				}
			}
		}

		/// <summary>OnRectTransformDimensionsChange to the enabled scripts of the element and of the
		/// children stretched with it, on active objects.</summary>
		static void DimensionsChanged(RectTransform element)
		{
			if (!element.gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component component in element.gameObject.Components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour.awoken && behaviour.enabled && !behaviour.destroyed)
				{
					EngineRuntime.Send(behaviour, "OnRectTransformDimensionsChange");
				}
			}
			foreach (Transform child in element)
			{
				RectTransform childRect = child as RectTransform;
				if ((object)childRect != null && (childRect.anchorMinValue.x != childRect.anchorMaxValue.x || childRect.anchorMinValue.y != childRect.anchorMaxValue.y))
				{
					DimensionsChanged(childRect);
				}
			}
		}

		/// <summary>The rectangle in local space, around the pivot.</summary>
		public Rect rect
		{
			get
			{
				Rect parentRect = ParentRect;
				float width = sizeDeltaValue.x + (anchorMaxValue.x - anchorMinValue.x) * parentRect.width;
				float height = sizeDeltaValue.y + (anchorMaxValue.y - anchorMinValue.y) * parentRect.height;
				return new Rect(-pivotValue.x * width, -pivotValue.y * height, width, height);
			}
		}

		/// <summary>The pivot's position from the anchor reference point.</summary>
		public Vector2 anchoredPosition
		{
			get { Vector3 local = localPosition; return new Vector2(local.x, local.y) - AnchorReference; }
			set { Vector2 reference = AnchorReference; localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { Vector2 anchored = anchoredPosition; return new Vector3(anchored.x, anchored.y, localPosition.z); }
			set { Vector2 reference = AnchorReference; localPosition = new Vector3(reference.x + value.x, reference.y + value.y, value.z); }
		}

		Rect ParentRect
		{
			get
			{
				RectTransform parentRect = parent as RectTransform;
				return (object)parentRect != null ? parentRect.rect : new Rect(0f, 0f, 0f, 0f);
			}
		}

		/// <summary>The point of the parent's rectangle between the anchors, placed by the pivot.</summary>
		Vector2 AnchorReference
		{
			get
			{
				Rect parentRect = ParentRect;
				float x = anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x;
				float y = anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y;
				return new Vector2(parentRect.x + x * parentRect.width, parentRect.y + y * parentRect.height);
			}
		}
	}
}
