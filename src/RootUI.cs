using com.torvinex.unityui;
using UnityEngine;

/// <summary>
/// The root of the UI (the "RootUI" prefab): its layers, the dialog stack, the race HUD and the
/// transitions.
/// </summary>
public class RootUI : RootUIController
{
	[SerializeField]
	private RectTransform dialogLayer;

	[SerializeField]
	private RectTransform overlayLayer;

	[SerializeField]
	private RectTransform transitionLayer;

	[SerializeField]
	private RectTransform rewardOverlayLayer;

	private readonly SAUIDialogs dialogs = new SAUIDialogs();

	private readonly UITransitionController transitions = new UITransitionController();

	/// <summary>
	/// The layer the dialog stack's dialogs open in, below every other layer.
	/// </summary>
	public RectTransform DialogLayer
	{
		get
		{
			return this.dialogLayer;
		}
	}

	/// <summary>
	/// The layer above the dialogs (splash, persistent menus, terms).
	/// </summary>
	public RectTransform OverlayLayer
	{
		get
		{
			return this.overlayLayer;
		}
	}

	/// <summary>
	/// The layer of the transitions, above everything else.
	/// </summary>
	public RectTransform TransitionLayer
	{
		get
		{
			return this.transitionLayer;
		}
	}

	/// <summary>
	/// The layer the reward dialogs open in.
	/// </summary>
	public RectTransform RewardOverlayLayer
	{
		get
		{
			return this.rewardOverlayLayer;
		}
	}

	/// <summary>
	/// The stack of open dialogs.
	/// </summary>
	public SAUIDialogs Dialogs
	{
		get
		{
			return this.dialogs;
		}
	}

	/// <summary>
	/// The full-screen transitions shown over the UI.
	/// </summary>
	public UITransitionController Transitions
	{
		get
		{
			return this.transitions;
		}
	}

	/// <summary>
	/// The state the dialog on top put the UI in.
	/// </summary>
	public UIStates ActiveUIState { get; set; }

	/// <summary>
	/// The root UI outlives scene loads like App, which destroys it with itself. Each layer sits
	/// under the root, in drawing order: dialogs, overlay, reward overlay, transitions.
	/// </summary>
	protected void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this.transform.root.gameObject);

		this.dialogLayer = this.PlaceLayer(this.dialogLayer, "DialogLayer");
		this.overlayLayer = this.PlaceLayer(this.overlayLayer, "OverlayLayer");
		this.rewardOverlayLayer = this.PlaceLayer(this.rewardOverlayLayer, "RewardOverlayLayer");
		this.transitionLayer = this.PlaceLayer(this.transitionLayer, "TransitionLayer");

		this.transitions.Layer = this.transitionLayer;
	}

	private RectTransform PlaceLayer(RectTransform layer, string layerName)
	{
		if (layer == null)
		{
			layer = new GameObject(layerName, typeof(RectTransform)).GetComponent<RectTransform>();
		}

		if (!this.IsUnderRoot(layer))
		{
			layer.SetParent(this.transform, false);
		}

		layer.SetAsLastSibling();
		return layer;
	}

	private bool IsUnderRoot(Transform layer)
	{
		for (Transform parent = layer.parent; parent != null; parent = parent.parent)
		{
			if (parent == this.transform)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A copy of the prefab under the layer (any transform), keeping its local layout.
	/// </summary>
	public T AddPrefabToLayer<T>(T prefab, Transform layer) where T : UnityEngine.Object
	{
		return Instantiate(prefab, layer, false);
	}

	/// <summary>
	/// Opens a copy of the dialog prefab on top of the dialog stack.
	/// </summary>
	public T AddDialogPrefab<T>(T prefab) where T : BaseDialog
	{
		T dialog = Instantiate(prefab, this.dialogLayer, false);
		this.dialogs.Add(dialog);
		dialog.Init(this);
		return dialog;
	}

	/// <summary>
	/// Takes a closing or destroyed dialog off the stack; when it was on top, the dialog now on
	/// top is told so. The dialog below stayed shown, so it comes back without a transition.
	/// </summary>
	public void RemoveDialog(BaseDialog dialog)
	{
		if (!this.dialogs.ContainsDialog(d => ReferenceEquals(d, dialog)))
		{
			return;
		}

		bool wasOnTop = ReferenceEquals(this.dialogs.CurrentDialog, dialog);
		this.dialogs.Remove(dialog);

		BaseDialog top = this.dialogs.CurrentDialog as BaseDialog;
		if (wasOnTop && top != null)
		{
			top.MovedDialogToTop(false);
		}
	}

	/// <summary>
	/// Adds a copy of the prefab to the race HUD.
	/// </summary>
	public T AddPrefabToHud<T>(T prefab) where T : Component
	{
		// The HUD belongs to the race scene: unlike the layers it is not kept across scene loads,
		// so returning to the menu takes it away.
		if (this.hudLayer == null)
		{
			this.hudLayer = new GameObject("HUD", typeof(RectTransform)).GetComponent<RectTransform>();
		}
		return Instantiate(prefab, this.hudLayer, false);
	}

	private RectTransform hudLayer;

	/// <summary>
	/// The anchored position in the HUD of a point of the race world seen by the camera.
	/// </summary>
	public static Vector2 WorldToScreenAnchor(Vector3 worldPosition, Camera camera)
	{
		// The race camera looks straight down on the road (x across it, z along it) with an
		// orthographic view whose half height is orthographicSize world units.
		Vector3 centre = camera != null ? camera.transform.position : Vector3.zero;
		float size = camera != null && camera.orthographicSize > 0f ? camera.orthographicSize : 1f;
		float pixelsPerUnit = Screen.height * 0.5f / size;
		return new Vector2((worldPosition.x - centre.x) * pixelsPerUnit, (worldPosition.z - centre.z) * pixelsPerUnit);
	}
}
