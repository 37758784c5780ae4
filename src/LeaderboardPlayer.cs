using System;
using UnityEngine;

/// <summary>
/// One racer's panel on the race HUD: name, portrait, rank and score (or the gap to them).
/// </summary>
public class LeaderboardPlayer : MonoBehaviour
{
	/// <summary>
	/// The panel's pop animation; its GameObject shows or hides the whole panel.
	/// </summary>
	public Pop Popper;

	public void Set(LeagueRoomEntryModel entry, long score, bool animateRank, bool animateScore, bool showScore = true)
	{
		throw new NotImplementedException();
	}
}
