using UnityEngine;

/// <summary>
/// A race overlay (screen flash, boss warning, next zone, ...) that shows itself when the session
/// signals its moment.
/// </summary>
public class OverlayWidget : MonoBehaviour
{
	public GameSessionModel GameSession { get; private set; }

	/// <summary>
	/// Binds the overlay to the session; it stays hidden until its moment comes.
	/// </summary>
	public virtual void Init(GameSessionModel gameSession)
	{
		this.GameSession = gameSession;
		this.gameObject.SetActive(false);
	}
}
