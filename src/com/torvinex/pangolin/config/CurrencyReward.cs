namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward of an amount of a currency. The currency and amount are held in currency and amount;
	/// Currency reads and writes the same two values as a Resource, so a reward built from a currency
	/// selection (which sets currency and amount) reads the same as a configured one.
	/// </summary>
	public class CurrencyReward : Reward, ICurrencyReward
	{
		public ResourceType currency;
		public int amount;

		/// <summary>
		/// Multiplier of the currency selection option this reward was expanded from.
		/// </summary>
		public float Multiplier;

		/// <summary>
		/// True when the amount is scaled by the player level (see PlayerLevelTemplate).
		/// </summary>
		public bool ScalesWithPlayerLevel { get; set; }

		public Resource Currency
		{
			get
			{
				return new Resource { type = this.currency, amount = this.amount };
			}
			set
			{
				this.currency = value != null ? value.type : default(ResourceType);
				this.amount = value != null ? value.amount : 0;
			}
		}
	}
}
