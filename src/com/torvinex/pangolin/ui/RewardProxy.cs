using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.pangolin.ui
{
	/// <summary>
	/// The template of a reward's look in the reward screens; CloneInner makes a copy showing a
	/// given reward.
	/// </summary>
	public class RewardProxy : MonoBehaviour
	{
		/// <summary>
		/// The look that is copied; hidden itself.
		/// </summary>
		[SerializeField] private GameObject inner;

		/// <summary>
		/// A copy of the reward's look filled in for the reward; null when it cannot show it.
		/// A currency shows its type and amount in the copy's ResourceSymbol; any other reward its
		/// quantity in the copy's Text.
		/// </summary>
		public GameObject CloneInner(IRewardProxy reward)
		{
			if (!this.inner || reward == null)
			{
				return null;
			}

			GameObject clone = Instantiate(this.inner);
			clone.name = this.inner.name;
			ICurrencyReward currency = reward.AsCurrencyReward();
			if (currency != null && currency.Currency != null)
			{
				ResourceSymbol symbol = clone.GetComponent<ResourceSymbol>();
				if (symbol)
				{
					symbol.Set(currency.Currency.type, currency.Currency.amount);
				}
			}
			else
			{
				Text quantity = clone.GetComponent<Text>();
				if (quantity)
				{
					quantity.text = Lang.Tran("quantity-times-number", "Quantity", StringUtils.AddCommasToNumber(reward.Quantity), "x[Quantity]");
				}
			}
			return clone;
		}
	}
}
