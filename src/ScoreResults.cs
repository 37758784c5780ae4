using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The results panel of the race's score.
/// </summary>
public class ScoreResults : BaseResults
{
	[SerializeField]
	private Text ScoreLabel;

	public override void Activate(bool playOutro = true)
	{
		this.ScoreLabel.text = ScoreTracker.GetCommaShortenedScore(this.GameSession.TotalScore);
		base.Activate(playOutro);
	}
}
