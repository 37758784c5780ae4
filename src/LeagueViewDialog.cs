using System;

/// <summary>
/// The league menu: the player's league room and its standings.
/// </summary>
public class LeagueViewDialog : BaseDialog
{
	/// <summary>
	/// Plays the standings' animations (rank changes) as the dialog opens.
	/// </summary>
	public void PlayAnims()
	{
		throw new NotImplementedException();
	}
}
