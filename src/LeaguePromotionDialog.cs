using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player they were promoted to the next league.
/// </summary>
public class LeaguePromotionDialog : BaseDialog
{
	[SerializeField] private Text titleText;
	[SerializeField] private Text fromTierText;
	[SerializeField] private Text toTierText;
	[SerializeField] private ButtonSymbol continueButton;

	/// <summary>
	/// fromTier is the league the player was promoted from.
	/// </summary>
	public int FromTier { get; private set; }

	/// <summary>
	/// Shows the league left and the one reached; continue closes.
	/// </summary>
	public void Set(int fromTier)
	{
		this.FromTier = fromTier;
		this.titleText.text = Lang.Tran("league-promoted-title", "Promoted!");
		this.fromTierText.text = fromTier.ToString();
		this.toTierText.text = (fromTier + 1).ToString();
		this.continueButton.SetOnClick(this.Close);
	}
}
