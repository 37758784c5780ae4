using com.torvinex.unityui;
using UnityEngine;

/// <summary>
/// Base of the game's dialogs, opened in the RootUI's dialog stack with an intro and an outro
/// animation.
/// </summary>
public class BaseDialog : SABaseDialog
{
	[SerializeField]
	private UIAnimSequence transitionIn;

	[SerializeField]
	private UIAnimSequence transitionOut;

	[SerializeField]
	private CanvasGroup canvasGroup;

	/// <summary>
	/// The state the UI is in while this dialog is on top.
	/// </summary>
	[SerializeField]
	private UIStates uiState = UIStates.HOME;

	private RootUI rootUI;

	private bool viewTracked;

	public UIAnimSequence TransitionIn
	{
		get
		{
			return this.transitionIn;
		}
	}

	public UIAnimSequence TransitionOut
	{
		get
		{
			return this.transitionOut;
		}
	}

	public CanvasGroup CanvasGroup
	{
		get
		{
			return this.canvasGroup;
		}
	}

	/// <summary>
	/// Set once the dialog is closed (its outro may still be playing).
	/// </summary>
	public bool IsClosed { get; protected set; }

	/// <summary>
	/// True while the intro or the outro is playing.
	/// </summary>
	public bool IsTransitioning
	{
		get
		{
			return (this.transitionIn != null && this.transitionIn.IsPlaying())
				|| (this.transitionOut != null && this.transitionOut.IsPlaying());
		}
	}

	/// <summary>
	/// The RootUI that opened the dialog; null for a dialog added straight to a layer.
	/// </summary>
	public RootUI RootUI
	{
		get
		{
			return this.rootUI;
		}
	}

	/// <summary>
	/// Whether Escape (the Android back key) closes the dialog.
	/// </summary>
	protected virtual bool CanCloseFromEscKey
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// The name analytics records the dialog's view under; null records none.
	/// </summary>
	protected virtual string AppViewName
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Called by the RootUI that opens the dialog.
	/// </summary>
	public virtual void Init(RootUI rootUI)
	{
		this.rootUI = rootUI;
		this.SetUIState();

		// A dialog initialised twice (its opener calls Init again) records its view once.
		string viewName = this.AppViewName;
		if (!this.viewTracked && !string.IsNullOrEmpty(viewName))
		{
			this.viewTracked = true;
			PangolinAnalytics.TrackAppView(viewName);
		}
	}

	/// <summary>
	/// Called when the dialog comes back on top of the stack.
	/// </summary>
	public virtual void MovedDialogToTop(bool playTransition = true)
	{
		this.SetUIState();
		if (playTransition && this.transitionIn != null)
		{
			this.transitionIn.OnTriggerSequence();
		}
	}

	/// <summary>
	/// Plays the outro and takes the dialog off the stack.
	/// </summary>
	public virtual void Close()
	{
		if (this.IsClosed)
		{
			return;
		}
		this.IsClosed = true;

		if (this.rootUI != null)
		{
			this.rootUI.RemoveDialog(this);
		}

		if (this.transitionIn != null && this.transitionIn.IsPlaying())
		{
			this.transitionIn.Reset();
		}

		// The dialog is destroyed once its outro has played; without one, at the end of the frame.
		if (this.transitionOut != null)
		{
			this.transitionOut.OnTriggerSequence(this.DestroyDialog);
		}
		else
		{
			this.DestroyDialog();
		}
	}

	private void DestroyDialog()
	{
		if (this != null)
		{
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Puts the RootUI in this dialog's UI state.
	/// </summary>
	public void SetUIState()
	{
		RootUI root = this.rootUI != null ? this.rootUI : (App.Instance != null ? App.Instance.RootUI : null);
		if (root != null)
		{
			root.ActiveUIState = this.uiState;
		}
	}

	/// <summary>
	/// The intro plays when the dialog starts, whether it opened in the stack or on a layer.
	/// </summary>
	protected virtual void Start()
	{
		if (!this.IsClosed && this.transitionIn != null)
		{
			this.transitionIn.OnTriggerSequence();
		}
	}

	/// <summary>
	/// Escape (the Android back key) closes the dialog on top of the stack when it allows it.
	/// </summary>
	protected virtual void Update()
	{
		if (this.CanCloseFromEscKey && !this.IsClosed && !this.IsTransitioning
			&& this.rootUI != null && ReferenceEquals(this.rootUI.Dialogs.CurrentDialog, this)
			&& Input.GetKeyDown(KeyCode.Escape))
		{
			this.Close();
		}
	}

	/// <summary>
	/// A dialog destroyed without Close (with its root or scene) leaves the stack too.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (this.rootUI != null)
		{
			this.rootUI.RemoveDialog(this);
		}
	}
}
