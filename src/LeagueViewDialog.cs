/// <summary>
/// The league menu: the player's league room and its standings, and the global leaderboard.
/// </summary>
public class LeagueViewDialog : BaseDialog
{
	/// <summary>
	/// Plays the standings' animations (rank changes) as the dialog opens: the league room is
	/// refreshed, and its board moves each row from the rank last seen to its new one.
	/// </summary>
	public void PlayAnims()
	{
		App.Instance.Network.LeagueRoom.StartRefresh();
	}
}
