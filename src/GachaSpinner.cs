using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The spinner of a gacha shop item that shows what its chest can give.
/// </summary>
public class GachaSpinner : MonoBehaviour
{
	[SerializeField] private Image chestIcon;
	[SerializeField] private ResourceSymbol[] rewardSymbols;

	/// <summary>
	/// The chest shown; null until SetChest.
	/// </summary>
	public ChestTemplate Chest { get; private set; }

	/// <summary>
	/// Shows the chest's icon and its currency rewards, one a slot; slots beyond them are hidden.
	/// </summary>
	public void SetChest(ChestTemplate chest)
	{
		this.Chest = chest;
		if (this.chestIcon)
		{
			ResourceCache.LoadSpriteIntoImage(chest.Icon, this.chestIcon);
		}
		if (this.rewardSymbols == null)
		{
			return;
		}

		Reward[] rewards = chest.GetRewards();
		int slot = 0;
		foreach (Reward reward in rewards)
		{
			ICurrencyReward currency = reward.AsCurrencyReward();
			if (currency == null || currency.Currency == null || slot >= this.rewardSymbols.Length)
			{
				continue;
			}
			ResourceSymbol symbol = this.rewardSymbols[slot++];
			if (symbol)
			{
				symbol.gameObject.SetActive(true);
				symbol.Set(currency.Currency.type, currency.Currency.amount);
			}
		}
		for (; slot < this.rewardSymbols.Length; slot++)
		{
			GameObjectUtils.SetActiveIfExists(this.rewardSymbols[slot], false);
		}
	}
}
