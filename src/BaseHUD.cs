using System;
using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// Base of the race HUD screens. Each screen is shown while the game session is in a state it
/// accepts (IsRequiredState).
/// </summary>
public abstract class BaseHUD : MonoBehaviour
{
	public GameSessionModel GameSession { get; private set; }

	/// <summary>
	/// The pool that HUD pieces (alerts, popups) are taken from; null when there is none.
	/// </summary>
	protected GameObjectPool Pool { get; set; }

	/// <summary>
	/// Binds the screen to the session; it then shows itself in the states it accepts.
	/// </summary>
	public virtual void Init(GameSessionModel gameSession)
	{
		throw new NotImplementedException();
	}

	public abstract bool IsRequiredState(GameSessionModel.GameState state);

	/// <summary>
	/// Called when the screen is shown.
	/// </summary>
	public virtual void OnActivated()
	{
	}

	/// <summary>
	/// Called when the screen is hidden.
	/// </summary>
	public virtual void OnDeactivated()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
	}
}
