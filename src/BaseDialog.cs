using System;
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
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Whether Escape (the Android back key) closes the dialog.
	/// </summary>
	protected virtual bool CanCloseFromEscKey
	{
		get
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// The name analytics records the dialog's view under.
	/// </summary>
	protected virtual string AppViewName
	{
		get
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Called by the RootUI that opens the dialog.
	/// </summary>
	public virtual void Init(RootUI rootUI)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Called when the dialog comes back on top of the stack.
	/// </summary>
	public virtual void MovedDialogToTop(bool playTransition = true)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Plays the outro and takes the dialog off the stack.
	/// </summary>
	public virtual void Close()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Puts the RootUI in this dialog's UI state.
	/// </summary>
	public void SetUIState()
	{
		throw new NotImplementedException();
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}
}
