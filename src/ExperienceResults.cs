using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The results panel of the experience the race earned: a row for each rival beaten with the XP
/// it gave, a row for the XP not from rivals (GameSession.XPRival), and the total. The XP is
/// already the profile's (it is added as each rival is passed); this panel only shows it.
/// </summary>
public class ExperienceResults : BaseResults
{
	[SerializeField]
	private LeaderboardPlayer RowPrefab;

	[SerializeField]
	private Transform Rows;

	[SerializeField]
	private Text TotalXPLabel;

	private int totalXP;

	public override void Activate(bool playOutro = true)
	{
		GameObjectUtils.DestroyChildren(this.Rows);
		this.totalXP = 0;
		foreach (GameSessionModel.RivalBeaten rival in this.GameSession.RivalsBeaten)
		{
			this.AddRow(rival);
		}
		// The XP row only shows when the race earned XP other than from rivals.
		if (this.GameSession.XPRival.XP > 0)
		{
			this.AddRow(this.GameSession.XPRival);
		}
		if (this.TotalXPLabel != null)
		{
			this.TotalXPLabel.text = this.totalXP.ToString("N0");
		}
		base.Activate(playOutro);
	}

	private void AddRow(GameSessionModel.RivalBeaten rival)
	{
		LeaderboardPlayer row = Instantiate(this.RowPrefab, this.Rows);
		row.Set(rival.EntryModel, rival.XP, false, false);
		this.totalXP += rival.XP;
	}
}
