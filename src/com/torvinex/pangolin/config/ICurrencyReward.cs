namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward of an amount of a currency.
	/// </summary>
	public interface ICurrencyReward
	{
		Resource Currency { get; }

		/// <summary>
		/// True when the amount is scaled by the player level (see PlayerLevelTemplate).
		/// </summary>
		bool ScalesWithPlayerLevel { get; }
	}
}
