/// <summary>
/// The race overlay shown when the league room's boss appears: up from the boss's spawn until it
/// has come in.
/// </summary>
public class LeagueBossOverlay : OverlayWidget
{
	public override void Init(GameSessionModel gameSession)
	{
		base.Init(gameSession);
		gameSession.OnBossSpawned.AddListener(this.OnBossSpawned);
	}

	private void OnBossSpawned(VehicleModel boss)
	{
		this.gameObject.SetActive(GameSession.IsLeaguePromotionBoss);
	}

	private void Update()
	{
		if (!GameSession.IsBossSpawningOrPending)
		{
			this.gameObject.SetActive(false);
		}
	}
}
