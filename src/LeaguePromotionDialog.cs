using System;

/// <summary>
/// Tells the player they were promoted to the next league.
/// </summary>
public class LeaguePromotionDialog : BaseDialog
{
	/// <summary>
	/// fromTier is the league the player was promoted from.
	/// </summary>
	public void Set(int fromTier)
	{
		throw new NotImplementedException();
	}
}
