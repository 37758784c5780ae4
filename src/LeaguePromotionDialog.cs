using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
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
	[SerializeField] private ResourceSymbol[] rewardSymbols;
	[SerializeField] private ButtonSymbol continueButton;

	/// <summary>
	/// fromTier is the league the player was promoted from.
	/// </summary>
	public int FromTier { get; private set; }

	/// <summary>
	/// Shows the league left and the one reached, with the rewards of the league left: the profile
	/// holds them already and the currency bar counts them up now. Continue closes.
	/// </summary>
	public void Set(int fromTier)
	{
		this.FromTier = fromTier;
		this.titleText.text = Lang.Tran("league-promoted-title", "Promoted!");
		this.fromTierText.text = fromTier.ToString();
		this.toTierText.text = (fromTier + 1).ToString();

		PlayerProfile profile = App.Instance.Profile;
		Resource[] rewards = GameConfigHandler.Instance.GetLeagueRoom(fromTier).Rewards;
		for (int slot = 0; slot < this.rewardSymbols.Length; slot++)
		{
			GameObjectUtils.SetActiveIfExists(this.rewardSymbols[slot], slot < rewards.Length);
		}
		for (int i = 0; i < rewards.Length; i++)
		{
			if (i < this.rewardSymbols.Length)
			{
				this.rewardSymbols[i].Set(rewards[i]);
			}
			profile.EventBus.Fire(new UpdateUICurrencyEvent
			{
				resourceType = rewards[i].type,
				delta = rewards[i].amount,
				bonusDelta = profile.Buffs.GetPermanentBonusResourceAmount(rewards[i].type, rewards[i].amount),
			});
		}
		this.continueButton.SetOnClick(this.Close);
	}
}
