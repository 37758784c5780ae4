using UnityEngine;

/// <summary>
/// The race overlay shown when the player's score crosses a holiday reward tier.
/// </summary>
public class TierThresholdCrossedOverlay : OverlayWidget
{
	/// <summary>
	/// How long the overlay stays up, in seconds.
	/// </summary>
	public float Duration = 2f;

	private float timer;

	/// <summary>
	/// Shows the overlay each time the holiday tier tracker reports a better tier.
	/// </summary>
	public override void Init(GameSessionModel gameSession)
	{
		base.Init(gameSession);
		gameSession.TierTracker.TierCrossed.AddListener(this.OnTierCrossed);
	}

	/// <summary>
	/// The reward tier the player has just reached.
	/// </summary>
	public int TierIndex
	{
		get { return GameSession.TierTracker.CurrentTierIndex; }
	}

	private void OnTierCrossed(com.torvinex.pangolin.Logic.HolidayTierTracker tracker)
	{
		this.timer = 0;
		this.gameObject.SetActive(true);
	}

	private void Update()
	{
		this.timer += Time.deltaTime;
		if (this.timer >= this.Duration)
		{
			this.gameObject.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		if (GameSession != null)
		{
			GameSession.TierTracker.TierCrossed.RemoveListener(this.OnTierCrossed);
		}
	}
}
