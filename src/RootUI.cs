using System;
using com.torvinex.unityui;
using UnityEngine;

/// <summary>
/// The root of the UI (the "RootUI" prefab): its layers, the dialog stack, the race HUD and the
/// transitions.
/// </summary>
public class RootUI : RootUIController
{
	[SerializeField]
	private RectTransform overlayLayer;

	[SerializeField]
	private RectTransform transitionLayer;

	[SerializeField]
	private RectTransform rewardOverlayLayer;

	private readonly SAUIDialogs dialogs = new SAUIDialogs();

	private readonly UITransitionController transitions = new UITransitionController();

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
		throw new NotImplementedException();
	}

	/// <summary>
	/// Adds a copy of the prefab to the race HUD.
	/// </summary>
	public T AddPrefabToHud<T>(T prefab) where T : Component
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The anchored position in the HUD of a point of the race world seen by the camera.
	/// </summary>
	public static Vector2 WorldToScreenAnchor(Vector3 worldPosition, Camera camera)
	{
		throw new NotImplementedException();
	}
}
