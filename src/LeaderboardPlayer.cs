using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One racer's panel on the race HUD: name, portrait, rank and score (or the gap to them).
/// </summary>
public class LeaderboardPlayer : MonoBehaviour
{
	/// <summary>
	/// The panel's pop animation; its GameObject shows or hides the whole panel.
	/// </summary>
	public Pop Popper;

	public Text NameLabel;
	public Text RankLabel;
	public Text ScoreLabel;

	public LeagueRoomEntryModel Entry { get; private set; }

	public void Set(LeagueRoomEntryModel entry, long score, bool animateRank, bool animateScore, bool showScore = true)
	{
		this.Entry = entry;
		if (entry == null)
		{
			return;
		}
		if (this.NameLabel != null)
		{
			this.NameLabel.text = entry.Name;
		}
		if (this.RankLabel != null)
		{
			this.RankLabel.text = entry.Rank.ToString();
		}
		if (this.ScoreLabel != null)
		{
			this.ScoreLabel.gameObject.SetActive(showScore);
			this.ScoreLabel.text = score.ToString("N0");
		}
	}
}
