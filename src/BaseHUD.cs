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
		this.GameSession = gameSession;
		this.GameSession.OnStateChanged.AddListener(this.HandleStateChanged);
		this.gameObject.SetActive(false);
		this.HandleStateChanged(gameSession.State);
	}

	/// <summary>
	/// Shows the screen when the session enters a state it accepts and hides it when it leaves.
	/// </summary>
	private void HandleStateChanged(GameSessionModel.GameState state)
	{
		bool required = this.IsRequiredState(state);
		if (required == this.gameObject.activeSelf)
		{
			return;
		}

		this.gameObject.SetActive(required);
		if (required)
		{
			Logger.InfoCh("HUD", "HUD shown:", this.GetType().Name);
			this.OnActivated();
		}
		else
		{
			this.OnDeactivated();
		}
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
		if (this.GameSession != null)
		{
			this.GameSession.OnStateChanged.RemoveListener(this.HandleStateChanged);
		}
	}
}
